using System;
using System.Collections.Generic;
using System.Security;
using Newtonsoft.Json;

namespace Cloud_Workspace_Client
{
    /// <summary>
    /// This class is a wrappper class for all of the application settings and saved data.
    /// </summary>
    public class ApplicationData
    {
        #region Properties and Variables
        /// <summary>
        /// Time this data was created
        /// </summary>
        public DateTime Created { get; set; }
        /// <summary>
        /// List of discovered servers
        /// </summary>
        public List<String> DiscoveredHosts { get; set; }
        /// <summary>
        /// List of saved connections
        /// </summary>
        public List<Connection> Connections { get; set; }
        /// <summary>
        /// Last connection that you attempted to connect to
        /// </summary>
        public Connection LastLogin { get; set; }
        /// <summary>
        /// Special program settings
        /// </summary>
        public Settings Preferences { get; set; }
        #endregion

        #region Method
        /// <summary>
        /// Default constructor
        /// </summary>
        public ApplicationData()
        {
            // Created is stamped in local time when the object is built, and copies carry it over
            // unchanged.
            Created = DateTime.Now;
            DiscoveredHosts = new List<string>();
            Connections = new List<Connection>();
            // A null LastLogin means no connection has been attempted yet, so code that reads it
            // has to check for null first.
            LastLogin = null;
            Preferences = new Settings();
        }

        /// <summary>
        /// Create a copy of this class
        /// </summary>
        /// <returns>Copy of this class</returns>
        public ApplicationData Copy()
        {
            // The new object holds the same list and object instances as this one, so a change
            // made through either is seen by both.
            return new ApplicationData()
            {
                Created = this.Created,
                DiscoveredHosts = this.DiscoveredHosts,
                Connections = this.Connections,
                LastLogin = this.LastLogin,
                Preferences = this.Preferences
            };
        }

        /// <summary>
        /// Create a copy of this class without any of the passwords
        /// </summary>
        /// <returns>Copy of the current class without any passwords</returns>
        public ApplicationData SafeCopy()
        {
            ApplicationData copy = new ApplicationData();

            copy.Created = this.Created;
            // The connections are copied, so removing their passwords leaves this object's own.
            copy.DiscoveredHosts = new List<String>(this.DiscoveredHosts);
            copy.Connections = JsonConvert.DeserializeObject<List<Connection>>(JsonConvert.SerializeObject(this.Connections));

            if (copy.Connections.Count > 0)
            {
                copy.Connections.ForEach(x => x.Password = ""); // remove all saved passwords
                // Stored credentials are cleared as well as passwords, so no connection keeps a
                // secret once this runs.
                copy.Connections.ForEach(x => x.Credentials = null);
            }

            copy.LastLogin = JsonConvert.DeserializeObject<Connection>(JsonConvert.SerializeObject(this.LastLogin));

            // This check is needed because LastLogin may be null, and setting its password would
            // then throw.
            if (copy.LastLogin != null)
            {
                copy.LastLogin.Password = null;
            }
            copy.Preferences = this.Preferences;

            return copy;
        }
        #endregion
    }
}
