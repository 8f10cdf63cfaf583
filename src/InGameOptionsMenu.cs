/*
 * A component with no behaviour, holding one public static string.
 */
using UnityEngine;

public class InGameOptionsMenu : MonoBehaviour
{
	public static string doris = "KEY_PART_PLACEHOLDER";
}
