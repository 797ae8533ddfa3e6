/*
 * Reads database connection settings from the registry and turns them into an OLE DB connection
 * string. The constructor reads server, port, database, schema and DBMS kind from a machine-wide
 * key and decrypts an optional login and password from the current user's Auth subkey. It then
 * builds a string for either DB2 or SQL Server. A static constructor scans registered OLE DB
 * providers once per process to decide whether the SQLNCLI provider and its failover option are
 * used.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using Microsoft.Win32;

namespace TraitTool.Data
{
	/// <summary>
	/// Summary description for DbConfig.
	/// </summary>
	public class DbConfig
	{
		public enum DbmsType
		{
			SqlServer,
			DB2
		}

		public const string DBKEY = @"Software\Research In Motion\BlackBerry Enterprise Server\Database";
        public const string CONNECT_STRING = "Provider=SQLOLEDB;Server=(local);Database=BESMgmt;Trusted_Connection=Yes";
		public const string DBMS = "SQLServer";
		public const string DBNAME = "BESMgmt";
		public const string SERVERNAME = "localhost";
        public const string DB2SCHEMA = "BESADMIN";

        private string server_;
        private string failoverServer_;
        private string database_;
        private string login_;
        private string password_;
        private string db2Schema_;
        private int port_;
		private DbmsType type_;
        private string connectionString_;

		public DbConfig()
		{
			SetConfigValues(DBKEY, false);
		}

        public string ConnectionString
        {
            get { return connectionString_; }
        }

        public DbmsType Type
        {
            get { return type_; }
        }

        public string Server
        {
            get { return server_; }
        }

        public string Database
        {
            get { return database_; }
        }

        public int Port
        {
            get { return port_; }
        }

        public string Login
        {
            get { return login_; }
        }

        public string Password
        {
            get { return password_; }
        }

        public string FailoverServer
        {
            get { return failoverServer_; }
        }

        public string Db2Schema
        {
            get { return db2Schema_; }
        }

		/// <summary>
		/// Fills every field from the registry, with a default wherever the key or a value is
		/// absent, then builds the connection string, which depends on all of them. The constructor
		/// passes false, so the settings key is opened under the local machine hive; the Auth
		/// subkey is read from the current user hive regardless of that flag.
		/// </summary>
		private void SetConfigValues(string regKey, bool userKey)
		{
			RegistryKey packageKey = userKey ? Registry.CurrentUser.OpenSubKey(regKey) : Registry.LocalMachine.OpenSubKey(regKey);
			string dbms;
			if (packageKey != null)
			{
				dbms = (string) packageKey.GetValue("DBMS", DBMS);
				try
				{
					// The default DBMS text "SQLServer" matches SqlServer only because the parse
					// ignores case; any unrecognized name throws and is mapped to SqlServer.
					type_ = (DbmsType) Enum.Parse(typeof(DbmsType), dbms, true);
				}
				catch (ArgumentException)
				{
					type_ = DbmsType.SqlServer;
				}
				server_ = (string) packageKey.GetValue("DatabaseServerMachineName", SERVERNAME);
                // Port is read as an integer registry value; 0 means no port is appended to the
                // server name.
                port_ = (int) packageKey.GetValue("Port", 0);
				database_ = (string) packageKey.GetValue("DatabaseName", DBNAME);
                db2Schema_ = (string)packageKey.GetValue("DB2Schema", DB2SCHEMA);
                failoverServer_ = (string)packageKey.GetValue("FailoverServerMachineName", "");
				packageKey.Close();					
			}
			else
			{
				type_ = DbmsType.SqlServer;	
				server_ = SERVERNAME;
				database_ = DBNAME;
                db2Schema_ = DB2SCHEMA;
                failoverServer_ = "";
			}

			RegistryKey authKey = Registry.CurrentUser.OpenSubKey(regKey + "\\Auth");
			if (authKey != null) 
			{
				try
				{
                    // AESEncoder will throw an exception and we may be here if the key has changed
                    // such as if we can't decrypt the password because the MachineName has changed.
                    try
                    {
                        byte[] login_enc = (byte[]) authKey.GetValue("Login", null);
                        byte[] password_enc = (byte[]) authKey.GetValue("Password", null);

                        AESEncoder decode = new AESEncoder();
                        this.login_ = (login_enc != null) ? decode.Decrypt(login_enc) : ""; 
                        this.password_ = (password_enc != null) ? decode.Decrypt(password_enc) : ""; 
                    }
                    catch (Exception)
                    {
                        this.login_ = "";
                        this.password_ = "";
                        Console.WriteLine("Unable to Utilize Registry Credentials.");
                    }
				}
				finally
				{
					authKey.Close();
				}
			} 
			else 
			{
				login_ = "";
				password_ = "";
			}

			BuildConnectionString();
		}

		/// <summary>
		/// For SQL Server a nonzero port is joined to the server with a comma, e.g. server "db1"
		/// and port 1433 give "db1,1433". DB2 strings use the database name as DSN and ignore
		/// server, port and failover settings. A nonempty login adds uid and pwd; otherwise SQL
		/// Server uses Trusted_Connection and DB2 adds no credentials.
		/// </summary>
		private void BuildConnectionString()
        {
            string server = port_ == 0 ? server_ : server_ + ',' + port_;
            if (type_ == DbmsType.DB2)
            {
                string credentials = "";
                if (login_.Length > 0)
                    credentials = String.Format("uid={0};pwd={1};", login_, password_);

                connectionString_ = String.Format("Provider=IBMDADB2;DSN={0};{1}CurrentSchema={2};", database_, credentials, db2Schema_);
            }
            else
            {
                string providerStr = HasSQLCLI ? "SQLNCLI.1" : "SQLOLEDB";
                if (login_.Length > 0)
                    connectionString_ = String.Format("Provider={0};Server={1};Database={2};uid={3};pwd={4};Network=dbmssocn", providerStr, server, database_, login_, password_);
                else
                    connectionString_ = String.Format("Provider={0};Server={1};Database={2};Trusted_Connection=Yes;Network=dbmssocn", providerStr, server, database_);
                // A failover partner is added only with the SQLNCLI provider, and only when a
                // failover server name is configured.
                if (HasSQLCLI && failoverServer_.Length > 0)
                    connectionString_ += String.Format(";Failover Partner={0}", failoverServer_);
            }
		}

		static DbConfig()
		{
			fillOleDbProviders();
		}
        
		public static bool HasSQLCLI
		{
			get { return hasSQLCLI_; }
		}

		/// <summary>
		/// Walks the CLSID subkeys under the classes root and collects the default value of each
		/// one carrying an OLEDB_SERVICES value. Any exception abandons the scan silently, leaving
		/// hasSQLCLI_ false and oleDbProviders_ possibly unassigned.
		/// </summary>
		private static void fillOleDbProviders()
        {
            ArrayList providers = new ArrayList();
            try
            {		
                RegistryKey root = Registry.ClassesRoot.OpenSubKey("CLSID");
                string[] subKeys = root.GetSubKeyNames();
                foreach (string key in subKeys)
                {
                    RegistryKey sub = root.OpenSubKey(key);
                    if (sub.GetValue("OLEDB_SERVICES") != null)
                        providers.Add((string)sub.GetValue(""));
                    sub.Close();
                }
                root.Close();
                oleDbProviders_ = (string[])providers.ToArray(typeof(string));
                foreach (string provider in oleDbProviders_)
                {
                    // The comparison ignores case but must match the whole name, so a longer
                    // provider name would not count.
                    if (String.Compare(provider, "SQLNCLI", true) == 0)
                    {
                        hasSQLCLI_ = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

		private static string[] oleDbProviders_;
		/// <summary>
		/// Static field initializers run before the static constructor body, so this false is set
		/// before the scan and cannot overwrite a true found there.
		/// </summary>
		private static bool hasSQLCLI_ = false;

	}
}
