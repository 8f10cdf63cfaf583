using UnityEngine;

/// <summary>
/// The unique key under which a chapter's or a level's progress is saved.
/// </summary>
public class SaveIdentifierString : MonoBehaviour
{
	public string SaveIdentifier;
}
