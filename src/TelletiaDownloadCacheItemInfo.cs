using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Same waiting pattern as TelletiaDownLoadItem: MoveNext stays true until isFinish is set.
/// </summary>
public class TelletiaDownloadCacheItemInfo : IEnumerator {

	//cached downloaded file object;
	public string cacheLink;
	public bool isInCache = false;
	public WWW www;
	public TelletiaCacheItem cacheItem;
	private TelletiaDownloadManager manager;

	//Is DownLoadCallBack is OVER ?
	public bool isFinish = false;

	object IEnumerator.Current {
		get {
			return Current;
		}
	}
	public TelletiaDownloadCacheItemInfo(TelletiaCacheItem i)
	{
		cacheItem = i;
		isFinish = false;
		}
	
	// Runs over the coroutine and then pauses
	public IEnumerator loadWWW() {
		yield return www;
	}

	public bool MoveNext()
	{
		// A coroutine yielding this object resumes only after isFinish becomes true.
		return !isFinish;
	}
	
	public void Reset() 
	{
	}

	/// <summary>
	/// Always yields this same object; the catch block is never reached because returning this
	/// cannot throw.
	/// </summary>
	public TelletiaDownloadCacheItemInfo Current
	{
		get {
			try {
				return this;
			}
			catch (IndexOutOfRangeException) {
				throw new InvalidOperationException();
			}
		}
	}

}
