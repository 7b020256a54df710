/*
 * Keeps an object's scale magnitude equal to a ParticleResizerParent's while keeping the object's
 * own per-axis mirroring. Start registers with the parent, which resizes the object right away and
 * again on each parent Resize.
 */
using UnityEngine;

public class ParticleResizer : MonoBehaviour 
{
	public ParticleResizerParent parentResizer;

	void Start () 
	{
		if (this.parentResizer != null)
		{
			this.parentResizer.AddChild(this);
		}
	}

	public void Resize()
	{
		float currentScaleX = this.gameObject.transform.localScale.x;
		float currentScaleY = this.gameObject.transform.localScale.y;
		float currentScaleZ = this.gameObject.transform.localScale.z;

		// Acts only when some axis differs, and needs parentResizer set: with its own scale (-1,
		// 1, 1) and the parent at (2, 2, 2), the result is (-2, 2, 2).
		if (this.gameObject.transform.localScale.x != this.parentResizer.gameObject.transform.localScale.x ||
			this.gameObject.transform.localScale.y != this.parentResizer.gameObject.transform.localScale.y || 
			this.gameObject.transform.localScale.z != this.parentResizer.gameObject.transform.localScale.z)
		{
			float newScaleX = this.parentResizer.gameObject.transform.localScale.x;
			float newScaleY = this.parentResizer.gameObject.transform.localScale.y;
			float newScaleZ = this.parentResizer.gameObject.transform.localScale.z;

			if (currentScaleX < 0) 
			{
				newScaleX = -1 * newScaleX;
			}
			if (currentScaleY < 0) 
			{
				newScaleY = -1 * newScaleY;
			}
			if (currentScaleZ < 0) 
			{
				newScaleZ = -1 * newScaleZ;
			}
				
			this.gameObject.transform.localScale = new Vector3(newScaleX, newScaleY, newScaleZ);
		}
	}

	public void SetScale(Vector3 newScale)
	{
		this.gameObject.transform.localScale = newScale;
	}
}
