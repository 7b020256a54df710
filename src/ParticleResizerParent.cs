using UnityEngine;
using System.Collections;

public class ParticleResizerParent : MonoBehaviour 
{
	private ArrayList children = new ArrayList();

	/// <summary>
	/// Destroyed children are dropped from the list at the next Resize.
	/// </summary>
	public void AddChild(ParticleResizer child)
	{
		this.children.Add(child);
        child.Resize();
	}
	
	public void Resize()
	{
		for (int i=0; i < this.children.Count; ++i)
		{
			ParticleResizer child = (ParticleResizer) this.children[i];
			if (child == null)
			{
				this.children.RemoveAt(i--);
				continue;
			}
			child.Resize();
		}
	}
}
