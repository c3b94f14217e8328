/*
 * Keeps a disk cache of downloaded files under persistentDataPath/cacheDirectory, indexed by a
 * text file whose lines hold address, unix date and file name joined by SEPARATOR. Start runs
 * LoadData, which parses the index, deletes files the index does not list and sets isInit.
 * download and GetCacheInfo return their item at once; their coroutines wait for isInit, then ask
 * scriptAddress+scriptName for the server's edit time and compare it with the cached date. That
 * comparison decides between the cached copy and a fresh download. New downloads are saved under
 * new names, after which the index is trimmed to maxItemNumber and rewritten. Update averages
 * running downloads into GlobalProgress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zip;
using System.IO;
using System;

public class TelletiaDownloadManager : MonoBehaviour {
	
	/// <summary>
	/// An address or file name containing this delimiter would split into more than three fields,
	/// and parseCacheDataFile would skip that line.
	/// </summary>
	static string SEPARATOR = "/@@@/";
	
	public string cacheDirectory = "cache";
	public string cacheDataFilename = "cache.dat";
	public string scriptAddress = string.Empty;
	public string scriptName = "info.php";
	/// <summary>
	/// Upper bound on index entries kept by CleanUpCache; entries beyond it are dropped together
	/// with their files.
	/// </summary>
	public int maxItemNumber = 30;
	private List<TelletiaDownLoadItem> currentItemList = new List<TelletiaDownLoadItem>(); 
	public bool cleanAtStart = true;
	/// <summary>
	/// Age in days, by last write time, after which CleanCacheFiles deletes a cache file at start.
	/// </summary>
	public int maxDayValidity = 15;
	/// <summary>
	/// False until LoadData finishes; the coroutines wait on it, and OnDisable skips saving while
	/// it is false.
	/// </summary>
	private bool isInit = false;
	private List<TelletiaCacheItem> cacheItems;
	private float globalProgress = 0;
	
	void OnApplicationQuit() {
	}
	
	/// <summary>
	/// LoadData runs up to its first yield before cleaning starts, so aged-out files can still be
	/// listed in the index; _Download copes by checking File.Exists.
	/// </summary>
	void Start () {
	    isInit = false;
		StartCoroutine(LoadData());
		
		if ( cleanAtStart ) {
			CleanCacheFiles( maxDayValidity );
		}
	}

	IEnumerator LoadData() {
		string link = string.Empty;
		
		FileInfo fi_cache = new FileInfo(Application.persistentDataPath + "/" + cacheDirectory + "/" + cacheDataFilename);
		cacheItems = new List<TelletiaCacheItem>();
		if ( fi_cache.Exists ) {

			link = "file://" + fi_cache.FullName;
			
			Debug.Log("loading " + link);
			WWW www = new WWW(link);
			yield return www;
			
			if (!String.IsNullOrEmpty(www.error)) {
				
				Debug.Log("Error while loading ");
				Debug.Log(www.error);
				
			}
			else {
				
				// Parses only on a successful read; on error cacheItems stays empty, and
				// RemoveDeadLinkedFiles then deletes every cache file except the index.
				parseCacheDataFile( www.text );
				

			}
				
		} else {
			Debug.Log("File not exits "+ fi_cache.FullName);
		}

		// Deletes files that no index entry names, so the folder matches the list.
		RemoveDeadLinkedFiles();
		
		isInit = true;
	}
	
	/// <summary>
	/// Trims the cache to maxItemNumber and saves the list, so the cache data file reflects the
	/// last state when the component is turned off; not before LoadData has read the saved list,
	/// which an empty one would overwrite.
	/// </summary>
	public void OnDisable() {
	    this.globalProgress = 0;
	    this.currentItemList.Clear();
	    if ( ! isInit ) {
	        return;
	    }
	    this.CleanUpCache();
	    WriteData();
	}

	/// <summary>
	/// Rebuilds the whole index in cacheItems order and overwrites the file; an empty list writes
	/// an empty file. The directory is created first because it may not exist yet.
	/// </summary>
	void WriteData() {
		string data = string.Empty;
		foreach ( TelletiaCacheItem item in cacheItems ) {
			data += item.adress + SEPARATOR + item.unixDate.ToString() + SEPARATOR + item.filename + "\n";
		}
		
		FileInfo fi_cache = new FileInfo(Application.persistentDataPath + "/" + cacheDirectory + "/" + cacheDataFilename);
		fi_cache.Directory.Create();
		File.WriteAllText(fi_cache.FullName,data);

	}
	
	void parseCacheDataFile( string txt ) {
		// Splits on '\n' only; a trailing empty line yields a single field and is skipped by the
		// three-field check.
		string[] lines = txt.Split('\n');
		
		foreach ( string line in lines ) {
			
			Debug.Log( "Parsing string : " + line );
			
			string[] fields = line.Split( new string[] {SEPARATOR}, StringSplitOptions.None );
			
			if ( fields.Length == 3 ) {
				
				TelletiaCacheItem cacheItem = new TelletiaCacheItem();
				
				cacheItem.adress = fields[0];
				// Convert.ToInt64 throws on a non-numeric date field.
				cacheItem.unixDate = Convert.ToInt64( fields[1] );
				cacheItem.filename = fields[2];
				
				// A repeated address replaces the earlier entry, keeping one entry per address.
				int idx = cacheItems.FindIndex( obj => obj.adress == cacheItem.adress );
				if ( idx == -1 ) {
					cacheItems.Add( cacheItem );
				} else {
					cacheItems[idx] = cacheItem;
				}
				
			}
			
		}
		
		cacheItems.Sort( delegate(TelletiaCacheItem x, TelletiaCacheItem y) {
		
		    // Sorts oldest first so CleanUpCache trims from the front; for example, dates 100 and
		    // 40 give 60, placing 40 first.
		    return (int)(x.unixDate - y.unixDate);
		
		});
		
	}
	
	/// <summary>
	/// Removes entries from the front of the list, which holds the oldest after sorting or the
	/// earliest appended. For example, with 32 entries and a maximum of 30, the first two entries
	/// and their files go.
	/// </summary>
	void CleanUpCache() {
		
		while (  cacheItems.Count > maxItemNumber ) {
			TelletiaCacheItem item = cacheItems[0];
			
			FileInfo fi_cache = new FileInfo(Application.persistentDataPath + "/" + cacheDirectory  + "/" + item.filename);
			if ( fi_cache.Exists ) {
			   fi_cache.Delete();
			}
			cacheItems.RemoveAt(0);
		}
		
		
	}
	
	void Update () {
		if ( currentItemList.Count != 0 ) {
		    Progress();
		}
	}
	
	public TelletiaDownLoadItem download( string link ) {
		
		TelletiaCacheItem ci = new TelletiaCacheItem();
		ci.adress = link;
		ci.unixDate = -1L;
	  
		TelletiaDownLoadItem downloadItem = new TelletiaDownLoadItem( ci );
	    downloadItem.isFinish = false;
	    
	    currentItemList.Add( downloadItem );
	    
	    StartCoroutine( _Download( downloadItem ) );
	    
	    return downloadItem;
		
	}
	
	/// <summary>
	/// Same freshness check as _Download without fetching the file; isInCache tells whether a
	/// current copy exists, and cacheLink gives its path without the file prefix.
	/// </summary>
	public TelletiaDownloadCacheItemInfo GetCacheInfo( string link ) {
		TelletiaCacheItem ci = new TelletiaCacheItem();
		ci.adress = link;
		ci.unixDate = -1L;
	  
		TelletiaDownloadCacheItemInfo info = new TelletiaDownloadCacheItemInfo( ci );
	    info.isFinish = false;
	    
	    StartCoroutine( _DownloadCacheInfo( info ) );
	    
	    return info;
	    
	}
	
	IEnumerator _Download( TelletiaDownLoadItem item ) {
	  
		while ( ! isInit ) {
			yield return new WaitForFixedUpdate();
		}
		
		
		// Verify is already in cache
		TelletiaCacheItem ci = cacheItems.Find( obj => obj.adress == item.cacheItem.adress );
		// Copies the cached date and file name so the comparison and local path below use them.
		if ( ci != null ) {
		    item.cacheItem.unixDate = ci.unixDate;
		    item.cacheItem.filename = ci.filename;
		}
		
		
		// Call script to know the last edition time
		string link = scriptAddress + scriptName + "?file=" + item.cacheItem.adress.Remove(0, scriptAddress.Length);
		
		Debug.Log( "getting info :" + link );
		Uri timeUrl = new Uri(link);
		WWW timeWWW = new WWW(timeUrl.AbsoluteUri);
		yield return timeWWW;
		
		bool shouldParseServerTime = true;
		long serverTime = 0;
		
		if (!String.IsNullOrEmpty(timeWWW.error)) {
			Debug.Log("Error while loading :" + timeWWW.error);
			// Keeps the failed request on the item so Progress and the caller can see its error.
			item.www = timeWWW;
			
			if ( File.Exists(Application.persistentDataPath + "/" + cacheDirectory  + "/" + item.cacheItem.filename) ) {
				// no connection but we havce somthing in cache memory we return from cache
				shouldParseServerTime = false;
				// Offline with a cached file: a server time one below the cached date forces the
				// cache branch below.
				serverTime = item.cacheItem.unixDate - 1;
			} else {
			    item.isFinish = true;
			    yield break;
			}
		}
		
		// An unparseable reply falls back to the cached date. That value is not newer, so the
		// cached file is used if it exists; with no entry both dates are -1 and the missing file
		// leads to a network download.
		if ( shouldParseServerTime && ! long.TryParse( timeWWW.text, out serverTime ) ) {
			serverTime = item.cacheItem.unixDate;
			Debug.Log("Fail parsing date : " + timeWWW.text );
		}
	
		Debug.Log("Server Time is : " + serverTime.ToString());
		Debug.Log("Cache Time is : " + item.cacheItem.unixDate.ToString());
		
		// The server copy is newer: fetch it from the address and record the server time as the
		// new date.
		if ( serverTime > item.cacheItem.unixDate ) {
			item.isFromCache = false;
			Uri url = new Uri(item.cacheItem.adress);
			link = url.AbsoluteUri;
			item.cacheItem.unixDate = serverTime;
		} else {
			item.isFromCache = true;
			
			link = "file://" + Application.persistentDataPath + "/" + cacheDirectory  + "/" + item.cacheItem.filename;
			
			// The index lists the file but it is gone, for example aged out at start, so it is
			// fetched again and later rewritten under a new name.
			if ( ! File.Exists(Application.persistentDataPath + "/" + cacheDirectory  + "/" + item.cacheItem.filename) ) {
			    item.isFromCache = false;
			    Uri url = new Uri(item.cacheItem.adress);
				link = url.AbsoluteUri;
			}
		}
		
		Debug.Log("Start Downloading link : " + link);
		WWW www = new WWW(link);
		item.www = www;
		yield return www;
		
		if (!String.IsNullOrEmpty(www.error)) {
			Debug.Log("Error while loading :" + www.error );
			item.isFinish = true;
			yield break;
		}
		
		Debug.Log("Download finish");
		
		if ( ! item.isFromCache ) {
			
			// The random hex value seeded from milliseconds since startup, plus a timestamp, gives
			// each saved copy a new name. The file of a replaced entry stays on disk until the
			// next LoadData removes it as unlisted.
			System.Random randNum = new System.Random( (int)(Time.realtimeSinceStartup * 1000));
			
			string fi_name = Path.GetFileNameWithoutExtension( cacheDataFilename ) + randNum.Next().ToString("X") + "_" + DateTime.Now.ToString("dd_MM_yyyy__HH_mm_ss");
			
			FileInfo fi_cache = new FileInfo(Application.persistentDataPath + "/" + cacheDirectory  + "/" + fi_name);
			fi_cache.Directory.Create();
			File.WriteAllBytes(fi_cache.FullName, www.bytes );
			
			item.cacheItem.filename = fi_name;
			
			// Keeps one entry per address, with the newest appended at the end.
			cacheItems.RemoveAll( obj => obj.adress == item.cacheItem.adress );
			
			cacheItems.Add( item.cacheItem );
			
			Debug.Log(" Write File : " + fi_cache.FullName);
		    
			// Trims and saves at once, so the index on disk includes the new file without waiting
			// for OnDisable.
			CleanUpCache();
			WriteData();
			
			
		}
		
		item.isFinish = true;
	}
	
	
	/// <summary>
	/// Without an index entry it reports not in cache straight away, with no network call.
	/// </summary>
	IEnumerator _DownloadCacheInfo( TelletiaDownloadCacheItemInfo item ) {
		
		while ( ! isInit ) {
			yield return new WaitForFixedUpdate();
		}
		
		
		// Verify is already in cache
		TelletiaCacheItem ci = cacheItems.Find( obj => obj.adress == item.cacheItem.adress );
		
		if ( ci != null ) {
		    item.cacheItem.unixDate = ci.unixDate;
		    item.cacheItem.filename = ci.filename;
			// cacheLink is filled before the checks, so it is set even when isInCache ends false.
			item.cacheLink = Application.persistentDataPath + "/" + cacheDirectory  + "/" + item.cacheItem.filename;
		} else {
			
			item.isInCache = false;
			item.isFinish = true;
			yield break;
		}

		// Call script to know the last edition time
		string link = scriptAddress + scriptName + "?file=" + item.cacheItem.adress.Remove(0, scriptAddress.Length);
		
		Debug.Log( "getting info :" + link );
		Uri timeUrl = new Uri(link);
		WWW timeWWW = new WWW(timeUrl.AbsoluteUri);
		yield return timeWWW;
		
		bool shouldParseServerTime = true;
		long serverTime = 0;
		
		if (!String.IsNullOrEmpty(timeWWW.error)) {
			Debug.Log("Error while loading :" + timeWWW.error);
			item.www = timeWWW;
			
			if ( File.Exists(Application.persistentDataPath + "/" + cacheDirectory  + "/" + item.cacheItem.filename) ) {
				// no connection but we havce somthing in cache memory we return from cache
				shouldParseServerTime = false;
				// Offline with the file present, the cached copy is reported as current.
				serverTime = item.cacheItem.unixDate - 1;
				item.isInCache = true;
				item.isFinish = true;
				yield break;
			} else {
				item.isInCache = false;
				item.isFinish = true;
				yield break;
			}
		}
		
		if ( shouldParseServerTime && ! long.TryParse( timeWWW.text, out serverTime ) ) {
			serverTime = item.cacheItem.unixDate;
			Debug.Log("Fail parsing date : " + timeWWW.text );
		}
	
		Debug.Log("Server Time is : " + serverTime.ToString());
		Debug.Log("Cache Time is : " + item.cacheItem.unixDate.ToString());
		
		// A newer server time means the cached copy is out of date.
		if ( serverTime > item.cacheItem.unixDate ) {
			item.isInCache = false;
			item.isFinish = true;
		} else {
			item.isInCache = true;
			
			link = "file://" + Application.persistentDataPath + "/" + cacheDirectory  + "/" + item.cacheItem.filename;
			
			if ( ! File.Exists(Application.persistentDataPath + "/" + cacheDirectory  + "/" + item.cacheItem.filename) ) {
			    item.isInCache = false;
				item.isFinish = true;
				yield break;
			} else {
				item.isInCache = true;
				item.isFinish = true;
				yield break;
			}
		}
    }
	
	/// <summary>
	/// With days = 15, every file last written more than 15 days before now is deleted except the
	/// index; the index entries stay.
	/// </summary>
	void CleanCacheFiles( int days ) {
		DirectoryInfo di = new DirectoryInfo(Application.persistentDataPath + "/" + cacheDirectory  + "/");
		DateTime testTime = DateTime.Now.AddDays( days * -1 );
		
		if ( ! di.Exists ) {
			return;
		}
		
		foreach (FileInfo fi in di.GetFiles() ) {
			if ( fi.Name != cacheDataFilename && fi.LastWriteTime <  testTime ) {
			    fi.Delete();
			}
		}
		
	} 
	
	void RemoveDeadLinkedFiles() {
	    DirectoryInfo di = new DirectoryInfo(Application.persistentDataPath + "/" + cacheDirectory  + "/");
		
		if ( ! di.Exists ) {
			return;
		}
		
		foreach (FileInfo fi in di.GetFiles() ) {
			if ( fi.Name == cacheDataFilename ) {
				continue;
			}
			bool foundFile = cacheItems.Exists( obj => obj.filename == fi.Name );
			if (  ! foundFile ) {
				fi.Delete();
			}
		}
		
		
	}
	
	void Progress() {

		// Failed items leave the list so they do not hold the average down; finished successful
		// items stay until the average passes 0.99.
		currentItemList.RemoveAll( (obj) => ( obj.isFinish && !String.IsNullOrEmpty(obj.www.error) ) || obj == null);
	
		globalProgress = 0;
  	
    	currentItemList.ForEach(  (obj) => globalProgress += obj.www == null ? 0f : obj.www.progress );
    	// Average of the per-item progress; items whose request has not started count as zero, and
    	// an empty list (its only items failed) gives zero.
    	if ( currentItemList.Count != 0 ) {
    		globalProgress /= currentItemList.Count;
    	}
    	
    	// cleanup item when finish; We wait same frame to be sure all that i can read file
    	if ( globalProgress > 0.99f ) {
    		currentItemList.Clear();
    		globalProgress = 1f;
    	}
   }
    
    
    /// <summary>
    /// Reset to 0 by OnDisable.
    /// </summary>
    public float GlobalProgress { get { return globalProgress; } } 

}
