/*
 * Passes file-open requests to the Android FileReader, and can swap its folder for just one call.
 */
using UnityEngine;

public class OpenDocBehaviour : MonoBehaviour {
		
	public TelletiaOpenDocBehaviour iOSViewer;
	
	public FileReader AndroidViewer;
	
	public void OpenFile(string p_file)
	{
		AndroidViewer.DisplayFileByName(p_file);
	}

	public void ChangeFolder(string p_folder)
	{
		AndroidViewer.folder = p_folder;
	}
	
	/// <summary>
	/// When p_once is false the new folder stays set on FileReader for later calls.
	/// </summary>
	public void OpenFileInFolder(string p_file, string p_folder, bool p_once)
	{
		string old_folder = string.Empty;
		if(p_once)
		{
			old_folder = AndroidViewer.folder;
		}
		AndroidViewer.folder = p_folder;
		OpenFile(p_file);
		if(p_once)
		{
			AndroidViewer.folder = old_folder;
		}
	}
}
