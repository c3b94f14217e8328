/*
 * Plays and stops this object's particle system, with an optional delayed start and timed
 * auto-stop driven by Invoke. A manual stop and an auto-stop each send their own message list.
 */
using UnityEngine;

[AddComponentMenu("Telletia/Interactions/Particule System Controller")]
[RequireComponent (typeof(ParticleSystem))]
public class ParticuleSystemController : MonoBehaviour {
		
		public bool autoStart = false;
		public float delay = 0.0f;
		public bool autoStop = false;
		public float autoStopDelay = 0.0f;
		public bool autoDisable = false;
		
		public bool sendMessagesOnStop = false;
		public SendMessageObject[] messages;
		
		public bool sendMessagesOnAutoStop = false;
		public SendMessageObject[] autoStopMessages;
		
		public bool withChildren = true;
		
		void OnEnable(){
			if(autoStart){
				Invoke("StartEmission",delay);
			}
		}
		
		public void StartEmission(){
			// CancelInvoke with no arguments drops every pending Invoke on this behaviour, so a
			// delayed start or an old auto-stop can't fire after this.
			CancelInvoke();
			particleSystem.Play(withChildren);
			if(autoStop){
				Invoke("AutoStopEmission",autoStopDelay);
			}
		}
		
		public void StartEmissionDelayed()
		{
			CancelInvoke();
			// Restarting the delay cancels an earlier pending start, so several calls give one
			// start, delay seconds after the last call.
			Invoke("StartEmission",delay);
		}
		
		public void StopEmission(){
			particleSystem.Stop(withChildren);
			CancelInvoke();
			if(sendMessagesOnStop){
				foreach(SendMessageObject item in messages){
					item.Send();
				}
			}
		}
		
		public void StopEmissionAndClear(){
			// Stop only ends emission; Clear then removes the particles already alive.
			StopEmission();
			particleSystem.Clear(withChildren);
		}
		
		/// <summary>
		/// Reached only through the Invoke in StartEmission, and sends autoStopMessages rather than
		/// messages.
		/// </summary>
		void AutoStopEmission(){
			particleSystem.Stop(withChildren);
			CancelInvoke();
			if(sendMessagesOnAutoStop){
				foreach(SendMessageObject item in autoStopMessages){
					item.Send();
				}
			}
		}
		
	}
