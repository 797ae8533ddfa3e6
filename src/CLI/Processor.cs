using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Reflection;
using TraitTool.Data;
using TraitTool.Traits;

namespace TraitTool.CLI
{
	/// <summary>
	/// Processor is the base class for tools which perform
	/// operations on the TraitTool database.
	/// </summary>
	public abstract class Processor
	{
        // private member variables
        private TraitToolDataSet ds_;
		private TraitDefnCollection defns_;
        private TraitManager mgr_;

		/// <summary>
		/// Output an error message (string)
		/// </summary>
		public abstract void ShowError( String fmt, params object[] args );
		
		/// <summary>
		/// Output a message (string)
		/// </summary>
		public abstract void ShowOutput( String fmt, params object[] args );


		public Processor()
		{
		}


		/// <summary>
		/// Initialize processor.
		/// </summary>
        public bool Init( String defnResource, String requiredServerVersion )
		{
			try
			{
                // GetCallingAssembly is the assembly whose code called Init. Its version and its
                // embedded resource are both used, so Init must be called from the tool's own
                // assembly.
                String prodVersion = Assembly.GetCallingAssembly().GetName().Version.ToString();

                // drop the revision component from the version:
                String requiredProductVersion = prodVersion.Substring(0, prodVersion.LastIndexOf('.'));

                // Connect to the database.
                ds_ = new TraitToolDataSet(new DbTraitToolDataSource());

                string serverVersion;
                string productVersion;
                DateTime timestamp;

                if (!ds_.GetServerVersion(out serverVersion, out productVersion, out timestamp))
                {
                    ShowError("Unknown server version");
                    return false;
                }

                // The server version must match exactly, unlike the prefix test on the product
                // version.
                if (serverVersion != requiredServerVersion)
                {
                    ShowError("Unsupported server version {0}", serverVersion);
                    return false;
                }

                if (!productVersion.StartsWith(requiredProductVersion))
                {
                    ShowError("Unsupported product version {0}", productVersion);
                    return false;
                }

                // Domains are registered against DS, so this must stay after ds_ is created.
                RegisterDomains();

				defns_ = XmlTraitDefnLoader.LoadTraitDefnsFromEmbeddedResource( Assembly.GetCallingAssembly(), defnResource );

				mgr_ = new TraitManager(ds_, defns_);
			}
			catch ( ApplicationException x )
			{
				// Only ApplicationException is reported here; other exceptions propagate to the
				// caller.
				ShowError("TraitTool configuration error: {0}", x.Message );
				return false;
			}

            return true;
		}


        public TraitToolDataSet DS
        {
            get { return ds_; }
        }

        /// <summary>
        /// Get available trait definitions
        /// </summary>
        public TraitDefnCollection Defns
        {
            get { return defns_; }
        }

        /// <summary>
        /// Get trait manager
        /// </summary>
        public TraitManager Mgr
        {
            get { return mgr_; }
        }


        private void RegisterDomains()
        {
            ObjectDomainManager.RegisterDefaultDomains(DS);
        }
	}
}
