/*
 * Declares an empty attribute class that carries no data or behaviour.
 */
using UnityEngine;
using System;


public class Localizable : Attribute
{}
