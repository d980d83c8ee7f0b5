/*
 * Calls lookptinfo on the help screen with this object's name.
 */
using UnityEngine;
public class HelpSpriteClick:MonoBehaviour
{
	public void OnClickChange ()
	{
		HelpContral.helpinstance.lookptinfo (gameObject.name);
	}
}
