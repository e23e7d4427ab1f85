/*
 * Lets an object carry a readable and writable integer StateID.
 */
using UnityEngine;

public interface IMetaStateLinked
{
	int StateID { get; set; }
}
