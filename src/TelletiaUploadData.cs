/*
 * Sends data to the endpoint in adress and reports the outcome in window 300. ShareImage reads a
 * local image and posts it with a share type and title. It expects a reply starting with "OK"
 * followed by a link, which it opens directly or inside a mail draft. SendEmailList encodes a
 * texture to JPEG at quality 75 once, posts it for each recipient in turn and lists the ones that
 * failed. Any button event from window 300 sends message when sendMessageWhenDone is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TelletiaUploadData : MonoBehaviour {
	public string adress;
	public bool sendMessageWhenDone;
	public SendMessageObject message;
	
	public Vector2 windowSize = new Vector2(400,300);
		
	// Use this for initialization
	void Start () {
	
		MyGuiWindowManager.instance.onButtonWindowChanged +=
		    delegate(object sender, WindowManagerEvent e)
		    {
		    
		        if (e.windowID == 300) {
		        
                    if ( sendMessageWhenDone ) {
		                message.Send();
		            }
		        }
		    
		    };
		
	}
	
	public void ShareImage( string shareType, string title, string imagePath ) {
		StartCoroutine( ShareImageCoroutine( shareType, title, imagePath ) );
	}
	
	IEnumerator ShareImageCoroutine ( string shareType, string title, string imagePath ) {
		// imagePath must be an absolute local path; the file prefix lets WWW read it.
		string path = "file://" + imagePath;
		
		WWW wwwJpeg = new WWW( path );
		
		yield return wwwJpeg;
		if (!string.IsNullOrEmpty(wwwJpeg.error))
		{
			Debug.Log("Error " + wwwJpeg.error.ToString());
			yield break;
		}
		
		WWWForm form = new WWWForm();
		
		form.AddField("ShareType", shareType );
		form.AddField("Title", title );
		// The upload is always named photo.jpg, whatever the source file's name.
		form.AddBinaryData("Image", wwwJpeg.bytes, "photo.jpg");
		
		Debug.Log("Start Upload");
		
		WWW www = new WWW(adress, form);
		// Recreates the window every half second to refresh the percentage; uploadProgress runs 0
		// to 1, so 0.4567 shows as "45.67%".
		while ( ! www.isDone ) {
			MyGuiWindowManager.instance.removeAllWindow();
			MyGuiWindowManager.instance.createMessageWindow( 300, windowSize, "ENVOI" , 
		                                                      (string.Format("{0:0.00}", www.uploadProgress * 100)) + "%", MyGuiWindowManager.WindowType.normal);
			yield return new WaitForSeconds(0.5f);
		}
		
		if (!string.IsNullOrEmpty(www.error)) {
			
			MyGuiWindowManager.instance.removeAllWindow();
			MyGuiWindowManager.instance.createMessageWindow( 300, windowSize, "ERREUR" , 
		                                                      "UNE ERREUR S'EST PRODUITE\n" + www.error.ToString(), MyGuiWindowManager.WindowType.okBtn);
		    Debug.Log(www.error);
		} else if (!www.text.StartsWith("OK")) {
			
			MyGuiWindowManager.instance.removeAllWindow();
			MyGuiWindowManager.instance.createMessageWindow( 300, windowSize, "ERREUR" , 
		                                                      "UNE ERREUR S'EST PRODUITE\n" + www.text, MyGuiWindowManager.WindowType.okBtn);
			Debug.Log(www.text);
		} else {

			MyGuiWindowManager.instance.removeAllWindow();
			
			// Drops the first three characters, "OK" and the one after it, leaving the link.
			string url = www.text.Remove(0,3);
			Debug.Log(url);
			
			// The share type is compared case-insensitively; for mail, the link goes into the body
			// of a mailto draft with no recipient.
			if ( shareType.ToLower() == "mail" ) {
				
                string mailTo = "mailto:?subject=Atelier Nova&body=" + url;
                Uri mailToUrl = new Uri(mailTo);
                Debug.Log(mailToUrl.AbsoluteUri);
				Application.OpenURL( mailToUrl.AbsoluteUri );
					
	        } else {
                
                Uri link = new Uri(url);
                Debug.Log(link.AbsoluteUri);
				Application.OpenURL( link.AbsoluteUri );
			}
		}
		
	}
	
	public void SendEmailList( List<string> destinataires, string imageName, Texture2D image ) {
		StartCoroutine( SendEmailListCoroutine( destinataires, imageName, image ) );
	}
	
	IEnumerator SendEmailListCoroutine( List<string> destinataires, string imageName, Texture2D image ) {
		
		// The encoder works in the background and is polled through isDone below.
		JPGEncoder encoder = new JPGEncoder( image, 75 );
		
		MyGuiWindowManager.instance.removeAllWindow();
		// Shows "1/N" during encoding, before any post starts.
		MyGuiWindowManager.instance.createMessageWindow( 300, windowSize, TelletiaMessageManager.instance.getMessage("Envoi") + " 1/" + destinataires.Count , 
                                                      TelletiaMessageManager.instance.getMessage("Patientez"), MyGuiWindowManager.WindowType.normal);
			
		while ( ! encoder.isDone ) {
			
			yield return new WaitForSeconds(0.5f);
			
		}
		
		byte[] data = encoder.GetBytes();
		
		bool error = false;
		List<string> emailErrorList = new List<string>();
		int count = 1;
		foreach (string destinataire in destinataires) {
			WWWForm form = new WWWForm();
			
			
			form.AddField("key", "YOUR_MAIL_SERVICE_KEY");
			form.AddField("language", "fr" );
			form.AddField("recipientAddress", destinataire );
			form.AddBinaryData("attachment", data, imageName );
			
			Debug.Log("Start Upload");
			
			
			WWW www = new WWW(adress, form);
			
			while ( ! www.isDone ) {
				MyGuiWindowManager.instance.removeAllWindow();
				MyGuiWindowManager.instance.createMessageWindow( 300, windowSize, TelletiaMessageManager.instance.getMessage("Envoi") +" "+ count + "/" + destinataires.Count , 
                                                      TelletiaMessageManager.instance.getMessage("Patientez"), MyGuiWindowManager.WindowType.normal);
				yield return new WaitForSeconds(0.5f);
			}
			
			// The window shows the index of the recipient being sent, counted from 1.
			count ++;
			
			if (!string.IsNullOrEmpty(www.error)) {
				
			    emailErrorList.Add( destinataire );
			    
			    error = true;
				
			    Debug.Log(www.error);
			}
			else if ( ! www.text.StartsWith("ok") ) {
				
				emailErrorList.Add( destinataire );
			    
			    error = true;
				
				Debug.Log(www.text);
			}
		}
		
		// Every recipient is tried regardless of earlier failures. With an empty list, the image
		// is still encoded, nothing is posted and the success window appears.
		if ( error ) {
		
			string outstring = string.Empty;
			foreach (string aString in emailErrorList) {
				outstring += aString + "\n";
			}
		
			MyGuiWindowManager.instance.removeAllWindow();
			MyGuiWindowManager.instance.createMessageWindow( 300, windowSize, TelletiaMessageManager.instance.getMessage("Erreur") , 
		                                                      TelletiaMessageManager.instance.getMessage("Echec")+":\n" + outstring, 
                                                      MyGuiWindowManager.WindowType.okBtn);
            
			Debug.Log("Error -- Cannot send email to :\n" + outstring );
		} else {
			
			MyGuiWindowManager.instance.removeAllWindow();
			MyGuiWindowManager.instance.createMessageWindow( 300, windowSize, TelletiaMessageManager.instance.getMessage("Info") , 
		                                                      TelletiaMessageManager.instance.getMessage("MailOk"), MyGuiWindowManager.WindowType.okBtn);
		    
			Debug.Log("Sending Email Done");
		}
		
		
		
	}


}
