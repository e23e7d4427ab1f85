using UnityEngine;

public interface IMetaStateControlled
{
	// Access to the controller!
	MetaState Controller { get; set; }
	
	// Called whenever the metastate changes!
	void OnMetaStateChange();
	
	// An initialization call done at the beginning of a level
	void SyncToMetaState();
}
