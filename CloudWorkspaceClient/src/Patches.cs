namespace Cloud_Workspace_Client
{
    public static class Patches
    {
        /// <summary>
        /// Called once at start. No patch is named anywhere in the client, so there is nothing to
        /// apply.
        /// </summary>
        public static void PatchCompliance()
        {
        }
    }
}
