/*
 * A handle that a coroutine can yield on. MoveNext returns true until isFinish is set elsewhere,
 * so the caller waits frame after frame, and Current returns the handle itself.
 */
using System;
using UnityEngine;
using System.Collections;

public class TelletiaDownLoadItem : IEnumerator {

	//cached downloaded file object;
	public bool isFromCache = false;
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
	public TelletiaDownLoadItem(TelletiaCacheItem i)
	{
		cacheItem = i;
		isFinish = false;
		}
	
	// Runs over the coroutine and then pauses
	public IEnumerator loadWWW() {
		// Yields the WWW so a coroutine waits for it.
		yield return www;
	}

	public bool MoveNext()
	{
		return !isFinish;
	}
	
	public void Reset() 
	{
	}

	public TelletiaDownLoadItem Current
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
