/*
 * Re-raises Unity's trigger enter, stay and exit messages as public callbacks, so other scripts
 * can react to this collider. Callbacks that are not set are skipped.
 */
using UnityEngine;
using System;

public class ZoneNotifier : MonoBehaviour {
	public Action<Collider> OnTriggerEnterEvent,
		OnTriggerStayEvent,
		OnTriggerExitEvent;

	private void OnTriggerEnter(Collider other) {
		if( OnTriggerEnterEvent != null ) 
			OnTriggerEnterEvent(other);
	}
	
	private void OnTriggerStay(Collider other) {
		if( OnTriggerStayEvent != null ) 
			OnTriggerStayEvent(other);
	}

	private void OnTriggerExit(Collider other) {
		if( OnTriggerExitEvent != null ) 
			OnTriggerExitEvent(other);
	}
}
