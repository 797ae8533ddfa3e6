using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace TraitTool.Traits
{
	/// <summary>
	/// Summary description for TraitManager. 
	/// </summary>
	public class TraitManager
	{
		/// <summary>
		/// The data set and the definitions are shared, not copied; later edits to either are seen
		/// by this manager.
		/// </summary>
		public TraitManager(TraitTool.Data.TraitToolDataSet ds, TraitDefnCollection defns)
		{
			defns_ = defns;
			ds_ = ds;
		}
		/// <summary>
		/// Prefix match on the trait name, where "*" matches every name. PluginId.ANY matches every
		/// plugin.
		/// </summary>
		public TraitDefnCollection GetTraitDefns(TraitTool.Data.PluginId pluginId,string traitNamePattern,ObjectDomainCollection domains)
		{
			return defns_.Filter(pluginId,traitNamePattern,domains,true);
		}
		/// <summary>
		/// Exact, case-insensitive name match. If several definitions match, the first one in load
		/// order wins; null means none matched.
		/// </summary>
		public TraitDefn GetTraitDefn(TraitTool.Data.PluginId pluginId, string traitName,ObjectDomainCollection domains)
		{	
			TraitDefnCollection defns = defns_.Filter(pluginId,traitName,domains,false);
			if(defns.Count == 0)
			{
				return null;
			}
			return defns[0];
		}
		/// <summary>
		/// Throws rather than returning null when no definition matches. The message leaves out the
		/// plugin prefix for ANY, e.g. "Trait 'Foo' not defined for ..." instead of "Trait 'X:Foo'
		/// ...".
		/// </summary>
		public TraitValue GetTraitValue(TraitTool.Data.PluginId pluginId,string traitName,ObjectDomainEntryCollection entries)
		{
			TraitDefn defn = GetTraitDefn(pluginId,traitName,entries.GetDomains());
			if(defn == null)
			{
				throw new ApplicationException(string.Format("Trait '{0}{1}' not defined for {2}",pluginId==TraitTool.Data.PluginId.ANY?  "" : pluginId.ToString()+":",traitName,entries.GetDomains()));
			}
			return GetTraitValue(defn,entries);
		}
		/// <summary>
		/// Exact lookup only; a value stored at a broader scope is not returned here.
		/// </summary>
		public TraitValue GetTraitValue(TraitDefn defn, ObjectDomainEntryCollection entries)
		{
			return RetrieveTraitValue(defn,entries,false);
		}
		/// <summary>
		/// Traits with no stored value are left out, so the result may be shorter than defns.
		/// </summary>
		public TraitValueCollection ListTraitValues(TraitDefnCollection defns,ObjectDomainEntryCollection entries,bool withFallback)
		{
			TraitValueCollection tvc = new TraitValueCollection();
			foreach(TraitDefn defn in defns)
			{
				TraitValue value = RetrieveTraitValue(defn,entries,withFallback);
				if(value !=null)
				{
					tvc.Add(value);
				}
			}
			return tvc;
		}
		/// <summary>
		/// Sets the given trait value for the given domain. If the
		/// specified trait is secured, the value will be encrypted before storing it.
		/// </summary>
		/// <param name="defn">Definition of trait</param>
		/// <param name="entries">Domains for which the value needs to be set</param>
		/// <param name="val">Value to set.</param>
		/// <returns>true if trait successfully set, false if no change needed to be made.</returns>
		public bool SetTraitValue(TraitDefn defn,ObjectDomainEntryCollection entries,string val)
		{
			// The value is converted to its stored form by the data type first, so invalid input
			// fails before anything is looked up or encrypted.
			string encVal;
			try
			{
				encVal =  defn.DataType.ToTraitValue(val);
			}
			catch(Exception ex)
			{
				string msg = string.Format("Value '{0}' for {1} is not valid. Value needs to be {2}",val,defn.Name,defn.DataType.GetConstraint());
				throw new ApplicationException(msg);
			}
			// Domains the entries do not cover resolve to the null entry with id -1, which
			// FindTrait receives unchanged.
			ObjectDomainEntry primaryEntry =  entries.GetEntryForDomain(defn.Domains.PrimaryDomain);
			ObjectDomainEntry secondaryEntry =  entries.GetEntryForDomain(defn.Domains.SecondaryDomain);
			ObjectDomainEntry tertiaryEntry =  entries.GetEntryForDomain(defn.Domains.TertiaryDomain);
			TraitTool.Data.BESDataSet.BASTraitsRow row = ds_.FindTrait (defn.PluginId, defn.TraitId, primaryEntry.Id, secondaryEntry.Id, tertiaryEntry.Id,false);
			// Encryption starts a Java process, so it runs only for secure traits. On failure
			// nothing is stored and an ApplicationException is thrown.
			if(defn.IsSecure)
			{
				encVal = EncryptTraitValue(encVal);
				if(encVal == null)
				{
					throw new ApplicationException("Encryption failed.");
				}

			}
			if(row == null)
			{
				TraitTool.Data.BESDataSet.BASTraitsRow newRow = ds_.BASTraits.NewBASTraitsRow();
				newRow.TraitId = defn.TraitId;
				newRow.PluginId = (int) defn.PluginId;
				// An id of -1 or below means "no object" and leaves the column DBNull, which
				// RetrieveTraitValue reads back as -1.
				if(primaryEntry.Id >= 0)
					newRow.PrimaryObjectId = primaryEntry.Id;
				if(secondaryEntry .Id >= 0)
					newRow.SecondaryObjectId = secondaryEntry.Id;
				if(tertiaryEntry.Id >= 0)
					newRow.TertiaryObjectId = tertiaryEntry.Id;
				newRow.Value = encVal;
				// The new row is only added to the data set; persisting it is left to the caller.
				newRow.MetaDataSetPlugInId = -1;
				ds_.BASTraits.AddBASTraitsRow(newRow);
				return true;
			}
			else
			{
				if(row.Value != encVal)
				{
					row.BeginEdit();
					row.Value = encVal;
					row.EndEdit();
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Removes any trait setting for the given domains
		/// </summary>
		/// <param name="defn">Definition of trait</param>
		/// <param name="entries">Domains for which the value needs to be erased</param>
		/// <returns>true if trait successfully erased, false if no change needed to be made.</returns>
		public bool EraseTraitValue(TraitDefn defn,ObjectDomainEntryCollection entries)
		{
			ObjectDomainEntry primaryEntry =  entries.GetEntryForDomain(defn.Domains.PrimaryDomain);
			ObjectDomainEntry secondaryEntry =  entries.GetEntryForDomain(defn.Domains.SecondaryDomain);
			ObjectDomainEntry tertiaryEntry =  entries.GetEntryForDomain(defn.Domains.TertiaryDomain);
			TraitTool.Data.BESDataSet.BASTraitsRow row = ds_.FindTrait (defn.PluginId, defn.TraitId, primaryEntry.Id, secondaryEntry.Id, tertiaryEntry.Id,false);
			if(row != null)
			{
				row.Delete();
				return true;
			}
			return false;
		}

		/// <summary>
		/// With fallback set, FindTrait may return a row stored for a broader scope. The TraitValue
		/// is built from that row's own ids, so it shows where the value actually came from.
		/// </summary>
		private TraitValue RetrieveTraitValue(TraitDefn defn,ObjectDomainEntryCollection entries,bool fallback)
		{
			ObjectDomainEntry primaryEntry =  entries.GetEntryForDomain(defn.Domains.PrimaryDomain);
			ObjectDomainEntry secondaryEntry =  entries.GetEntryForDomain(defn.Domains.SecondaryDomain);
			ObjectDomainEntry tertiaryEntry =  entries.GetEntryForDomain(defn.Domains.TertiaryDomain);
			TraitTool.Data.BESDataSet.BASTraitsRow row = ds_.FindTrait (defn.PluginId, defn.TraitId, primaryEntry.Id, secondaryEntry.Id, tertiaryEntry.Id,fallback);
			if(row !=null)
			{
				// DBNull columns map to -1, the null object id.
				int primaryId = (row.IsPrimaryObjectIdNull()) ? NullDomain.NULL_OBJECT_ID : row.PrimaryObjectId;
				int secondaryId = (row.IsSecondaryObjectIdNull()) ? NullDomain.NULL_OBJECT_ID : row.SecondaryObjectId;
				int tertiaryId = (row.IsTertiaryObjectIdNull()) ? NullDomain.NULL_OBJECT_ID : row.TertiaryObjectId;
				return new TraitValue(defn,defn.Domains.PrimaryDomain.FindById(primaryId),defn.Domains.SecondaryDomain.FindById(secondaryId),defn.Domains.TertiaryDomain.FindById(tertiaryId),defn.DataType.FromTraitValue(row.Value));
			}
			return null;
		}
		/// <summary>
		/// Reads the service's JVM option to find the server's lib folder. Returns false if the key
		/// or the value is absent.
		/// </summary>
		private bool GetBASJarLocation(out string jarLocation)
		{
			jarLocation = null;
			string jvmOptionNumberPrefix = "Dbas.home=";
			
			RegistryKey basParamKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\ControlSet001\\Services\\BAS-AS\\Parameters");
			if (basParamKey == null)
			{
				return false;
			}
			string jvmOption = (string) basParamKey.GetValue("JVM Option Number 11");
			basParamKey.Close();

			// The +1 also skips the leading '-', so "-Dbas.home=C:\BAS" yields "C:\BAS\lib\".
			if (jvmOption!=null) 
			{
				// Remove the JVM option number prefix
				jarLocation = jvmOption.Substring(jvmOptionNumberPrefix.Length+1)+"\\lib\\";
				return true;
			}
			return false;
		}
		/// <summary>
		/// Will validate whether an encryption is possible and attempt encryption a string with the use of
		/// an OS process (calling basServerSystem.jar' own Encoder) 
		/// </summary>
		/// <param name="value"> string value to be encrypted</param>
		/// <returns>encrypted string value if succeeded; null if failed</returns>
		private string EncryptTraitValue(string value)
		{
			string jarLocation;
			string result;

			if(!GetBASJarLocation(out jarLocation))
			{
				Console.WriteLine("Unable to located BAS. To set this Trait you must run it from a machine with BAS installed.");
				return null;
			}
			string encKey;
			// The key is passed on the command line after the quoted value.
			if(!ds_.GetBASEncryptionKey(out encKey))
			{
				Console.WriteLine("Unable to locate encryption key.");
				return null;
			}
			try
			{
				ExecuteProcess ("java.exe",
						" -cp \""+jarLocation+"basServerSystem.jar\" com.rim.bes.bas.system.Encoder encodeAES \""+EscapeArgument(value)+"\" "+encKey,
						"\""+jarLocation+"\"",
						10000,
						out result);
				//result has \r\n chars at the end, remove it. 
				result = result.Substring(0,result.Length-2);
				return result; 
			}
			catch(Exception ex)
			{
				if(ex.Message.Equals("The system cannot find the file specified"))
				{
					Console.WriteLine("Unable to locate Java or BAS.  To set this Trait you must run it from a machine with BAS.");
				}
				else
				{
					Console.WriteLine("An exception occurred when trying to set this Trait." + ex.Message);
				}
				
			}	
			
			return null;
		}
		/// <summary>
		/// Quotes the value using Windows command-line rules. Backslashes in front of a quote are
		/// doubled and the quote is escaped, so a\"b becomes a\\\"b. Trailing backslashes are
		/// doubled so they cannot escape the closing quote.
		/// </summary>
		private static string EscapeArgument(string arg)
		{
			if(arg == null)
				return "";
			string escaped = Regex.Replace(arg, "(\\\\*)\"", "$1$1\\\"");
			return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
		}
		/// <summary>
		/// Will start an OS process with System.Diagnostics.ProcessStartInfo using the given cmd
		/// and cmdParams, wait for it to finish until or timeout after given timeout
		/// </summary>
		/// <param name="cmd">command to be executed</param>
		/// <param name="cmdParams">parameter for command</param>
		/// <param name="workingDirectory">working location (where the jar / .cmd is) to start the process </param>
		/// <param name="timeout">in mili. time interval to timeout</param>
		/// <param name="stdOutput">process standard output as string</param>

		/// <returns>process exit code</returns>
		private int ExecuteProcess(string cmd, string cmdParams, string workingDirectory, int timeout, out string stdOutput)
		{
			ProcessStartInfo psi = new ProcessStartInfo(cmd, cmdParams);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.CreateNoWindow = true;
			psi.WindowStyle = ProcessWindowStyle.Hidden;

			using (Process proc = Process.Start(psi))
			{
				// Standard output is read to the end before waiting. A process that fills the pipe
				// would otherwise block and never exit.
				stdOutput= proc.StandardOutput.ReadToEnd();
				proc.WaitForExit(timeout);
				return proc.ExitCode;
		}
		}
		private TraitTool.Data.TraitToolDataSet ds_;
		private TraitDefnCollection defns_;

	}
}
