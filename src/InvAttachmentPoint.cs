using UnityEngine;

/// <summary>
/// Attach this script to any game object that you want to serve as an equipment attachment point.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Determine a prefab to be attached to the attachment point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab returns the existing child without instantiating again. A null prefab
		// removes the current child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;

				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;

				// The local transform is reset after parenting so the child sits exactly on the
				// point at unit scale, whatever the prefab's own transform.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}

		return mChild;
	}
}
