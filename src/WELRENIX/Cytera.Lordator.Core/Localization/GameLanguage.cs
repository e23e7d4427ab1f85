/*
 * Declares two enums: a piece shape, Circle or Square, and a list of languages. Their values
 * follow declaration order, so Unknown is 40 and PortuguesePortugal is 41, and reordering the
 * members changes any stored numbers.
 */
using System.Security.Cryptography;

using UnityEngine;

public enum FourQuadPieceType
{
	Circle,
	Square
}

public enum FullSystemLanguage
{
	Afrikaans,
	Arabic,
	Basque,
	Belarusian,
	Bulgarian,
	Catalan,
	Chinese,
	Czech,
	Danish,
	Dutch,
	English,
	Estonian,
	Faroese,
	Finnish,
	French,
	German,
	Greek,
	Hebrew,
	Hungarian,
	Icelandic,
	Indonesian,
	Italian,
	Japanese,
	Korean,
	Latvian,
	Lithuanian,
	Norwegian,
	Polish,
	PortugueseBrazil,
	Romanian,
	Russian,
	SerboCroatian,
	Slovak,
	Slovenian,
	Spanish,
	Swedish,
	Thai,
	Turkish,
	Ukrainian,
	Vietnamese,
	Unknown,
	PortuguesePortugal
}
