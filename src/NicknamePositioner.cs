/*
 * Keeps the attached text mesh upright every frame and tints it with the current avatar's marker
 * color at full alpha.
 */
using UnityEngine;

public class NicknamePositioner : MonoBehaviour
{
	TextMesh textMesh;

	void Awake()
	{
		textMesh = GetComponent<TextMesh> ();
	}

	void Update () {
		transform.rotation = Quaternion.identity;
		textMesh.color = CommonMethods.GetColorWithAlpha( Singleton<PrefabReferences>.Instance.AvatarBody.markersColor, 1 );
	}
}
