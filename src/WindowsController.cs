/*
 * Keeps a queue of windows and shows only its head. Each window is started through Next, after the
 * info sheets are disabled. Callbacks registered with AddGotoOnEmpty run every time the queue
 * empties, until ClearWindows drops them.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowsController : MonoBehaviour
{
	public GotoNextBehaviour       m_hideWindows;
	public FicheInfoController     m_ficheInfoController;

	private List<GotoNextBehaviour>  m_windowsList = new List<GotoNextBehaviour>();
	private List<SendMessageObject>  m_sendOnEmptyList = new List<SendMessageObject>();


	public void AddWindow( GotoNextBehaviour p_window )
	{
		m_windowsList.Add( p_window );


		// Only the first window starts at once; later ones wait in the list.
		if ( m_windowsList.Count == 1 )
		{
			m_ficheInfoController.DisableFicheInfos();
			m_windowsList[ 0 ].Next( );
		}
	}

	public void RemoveWindow( )
	{
		// Needs at least one queued window, since RemoveAt(0) on an empty list throws.
		m_windowsList.RemoveAt( 0 );
		if ( m_windowsList.Count > 0 )
		{
			m_ficheInfoController.DisableFicheInfos();
			m_windowsList[ 0 ].Next( );
		}
		else
		{
			foreach( SendMessageObject send in m_sendOnEmptyList )
			{
				send.Send();
			}
		}
		

	}

	/// <summary>
	/// Empty callbacks are discarded without being sent.
	/// </summary>
	public void ClearWindows()
	{
		m_windowsList.Clear();
		m_sendOnEmptyList.Clear();
		m_hideWindows.Next();
	}

	public bool IsDisplayingWindows()
	{
		if ( m_windowsList.Count > 0 )
		{
			return ( true );
		}
		return ( false );
	}

	public void AddGotoOnEmpty( SendMessageObject p_goto )
	{
		m_sendOnEmptyList.Add( p_goto );
		if ( m_windowsList.Count == 0 )
		{
			p_goto.Send();
		}
	}
}
