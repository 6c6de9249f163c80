/*
 * Adapts the iTunes COM application object to IITunesProvider, forwarding each member directly to
 * a single iTunesApp created in the constructor. Private helpers also check for a running iTunes
 * process by name, read the executable path from the registry and launch a process with a hidden
 * window.
 */
using iTunesLib;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;

namespace Galneria.iTunes
{
	public class ITunesProvider : IITunesProvider
	{
		private const string iTunesAppName = "iTunes";
		private iTunesApp theApp;
		
		public ITunesProvider()
		{
			// Creating the COM class object connects to iTunes; every forwarding member uses this
			// one instance.
			theApp = new iTunesAppClass();
		}
	
		public IITPlaylist CreatePlaylist(string name)
		{
			return theApp.CreatePlaylist(name);
		}
		
		public IITLibraryPlaylist LibraryPlaylist
		{
			get { return theApp.LibraryPlaylist; }
		}
		
		public IITSourceCollection Sources { get { return theApp.Sources; } }
		public string LibraryXMLPath { get { return theApp.LibraryXMLPath; } }
		public IITSource LibrarySource { get { return theApp.LibrarySource; } }
		
		public void Quit()
		{
			theApp.Quit();
		}
		
		/// <summary>
		/// Compares every running process name with "iTunes", ignoring case under the current
		/// culture.
		/// </summary>
		private bool iTunesAppIsRunning
		{
			get
			{
				Process[] runningProcesses = Process.GetProcesses();
				
				foreach (Process theProc in runningProcesses)
				{
					if (string.Compare(theProc.ProcessName, ITunesProvider.iTunesAppName, true, CultureInfo.CurrentCulture) == 0)
					{						
						return true;
					}
				}
				return false;			
			}
		}
		
		/// <summary>
		/// Reads the first value of the class registration key under HKEY_CLASSES_ROOT, closing the
		/// key after reading; if the key is absent, falls back to the bare name "iTunes.exe".
		/// </summary>
		private string iTunesPath
		{
			get
			{
				RegistryKey local = Registry.ClassesRoot;
				string path = string.Empty;			
				RegistryKey theKey;
				theKey = local.OpenSubKey(@"CLSID\{DC0C2640-1415-4644-875C-6F4D769839BA}\LocalServer32");			
				
				if (theKey != null)
				{
					string[] values = theKey.GetValueNames();
					
					path = (string)theKey.GetValue(values[0]);
					theKey.Close();
				}
				else
				{
					path = "iTunes.exe";
				}
				
				return path;
			}
		}
		
		/// <summary>
		/// Starts the given executable with a hidden window and does not wait for it.
		/// </summary>
		private void StartiTunes(string path)
		{
			ProcessStartInfo si = new ProcessStartInfo();
			si.FileName = path;
			si.WindowStyle = ProcessWindowStyle.Hidden;
			Process iTunesApp = new Process();
			iTunesApp.StartInfo = si;
			iTunesApp.Start();
		}		
	}
}
