/*
 * Tree node holding an object reference, its child nodes and an expanded flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Favourite : ScriptableObject
{
    public Object Reference;
    public List<Favourite> Children;
    public bool Expanded;

    public Favourite()
    {
        Children = new List<Favourite>();
    }
}
