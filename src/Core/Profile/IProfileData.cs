using UnityEngine;

public interface IProfileData
{
	/// <summary>
	/// Gets the file name of this data.
	/// </summary>
	/// <returns>
	/// The file name.
	/// </returns>
	string FileName { get; }
	
	/// <summary>
	/// Saves the object's state to an array of strings.
	/// </summary>
	/// <returns>
	/// The array of strings that represent save data.
	/// </returns>
	string[] SaveToStrings();
	
	/// <summary>
	/// Sets the object's state based on string data.
	/// </summary>
	/// <param name='strings'>
	/// Expected input from SaveToStrings.
	/// </param>
	void LoadFromStrings(string[] strings);
}
