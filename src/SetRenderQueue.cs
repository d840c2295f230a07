using UnityEngine;
 
/// <summary> Sets render queue priorities on object startup. </summary>
[AddComponentMenu("Rendering/SetRenderQueue")] 
public class SetRenderQueue : MonoBehaviour 
 {
 	/// <summary>
 	/// Queue i applies to material i. Extra materials keep their own queue, and extra queues are
 	/// ignored.
 	/// </summary>
 	[SerializeField] protected int[] m_queues = new int[]{3000};
 	protected void Awake() 
 	{ 
 		// Reading .materials gives this renderer its own material instances, so shared materials
 		// stay unchanged.
 		Material[] materials = GetComponent<Renderer>().materials; 
 		for(int i = 0; i < materials.Length && i < m_queues.Length; ++i) 
 			materials[i].renderQueue = m_queues[i]; 
 	} 
 }
