using UnityEngine;
using System.Collections;

public class ParticleResizerParent : MonoBehaviour 
{
	private ArrayList children = new ArrayList();

	/// <summary>
	/// Children are never removed; destroyed children stay in the list.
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
			child.Resize();
		}
	}
}
