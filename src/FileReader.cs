using UnityEngine;
using System;
using System.IO;



public class FileReader : MonoBehaviour 
{
	[Serializable]
	public class FilesToOpen{
		public string name = String.Empty;
		public string mime = String.Empty;
	}

	public string folder = "ExternalMedia/";
	public FilesToOpen[] filesToOpen;

	private static FileReader instance;
	private static AndroidJavaObject fileReader;

	void Start ()
	{
		try
		{
			// The extracted folder is wiped at every start, so each session sees a fresh copy of
			// the streaming assets.
			if(folder != String.Empty && Directory.Exists(Application.persistentDataPath + "/" + folder)){
				Directory.Delete(Application.persistentDataPath + "/" + folder,true);
			}
			TelletiaZipBehaviour.ExtractAndroidStreamingAssetFolder(folder,Application.persistentDataPath + "/" + folder);

			// Creating the Java object throws off Android; the catch only logs, and fileReader
			// stays null so the display calls do nothing.
			fileReader = new AndroidJavaObject("fr.telletia.reader.FileReader");
			fileReader.Call("setMIME",Application.persistentDataPath + "/" + folder + "mimes.lst");
		}
		catch (AndroidJavaException exception)
		{
			Debug.Log(exception.Message);
		}
	}

	public void DisplayFile(int index)
	{
		// An index out of range throws here, before the null check on fileReader.
		string filename = Application.persistentDataPath + "/" + folder + filesToOpen[index].name;
		
		if (fileReader != null) {
			// An empty mime leaves the type to the native reader, which was given the mimes.lst
			// list at start.
			if(filesToOpen[index].mime.CompareTo(String.Empty) == 0)
				fileReader.Call("readFile", filename);
			else
				fileReader.Call("readFile", filename,filesToOpen[index].mime);
		}
	}

	public void DisplayFileString(string index)
	{

		// Text that is not an integer throws FormatException.
		int ind = Convert.ToInt32(index);
		DisplayFile (ind);

	}

	//This method will ask to the filereader to open files.
	// WARNING This is not multi use friendly, you can only display one file at a time.
	public void DisplayFileByName(string file)
	{

		if (fileReader != null) {
			string filename = Application.persistentDataPath + "/" + folder + file;
			fileReader.Call("readFile", filename);
		}
	}

	//this method will ask to the file reader to clean the opened files.
	void OnApplicationQuit()
	{
		if (fileReader != null) {
			fileReader.Call("clean");
		}
	}
		
		
	 
}
