/*
 * Creates a runtime post-processing volume that holds only a depth-of-field override, and every
 * frame sets its focus distance to the distance between this object and a focus target, which
 * defaults to the player.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class DOF_Stack_Target : MonoBehaviour
{
	PostProcessVolume m_Volume;
	DepthOfField m_DepthOfField;
	
	public Transform focusTarget;

	void OnEnable()
	{
        if (focusTarget == null)
        {
            focusTarget = man.player.transform;
        }
		// Destroys a volume left from an earlier enable so that re-enabling does not stack extra
		// volumes.
		if (m_Volume != null) { RuntimeUtilities.DestroyVolume(m_Volume, true, false); }
		m_DepthOfField = ScriptableObject.CreateInstance<DepthOfField>();
		m_DepthOfField.enabled.Override(true);
		m_DepthOfField.focusDistance.Override(Vector3.Distance(transform.position, focusTarget.position));
		
		// The volume is built on this object's layer with priority 100.
		m_Volume = PostProcessManager.instance.QuickVolume(gameObject.layer, 100f, m_DepthOfField);
	}
	
	void Update()
	{	
		m_DepthOfField.focusDistance.value = Vector3.Distance(transform.position, focusTarget.position);
	}
	
	void OnDestroy()
	{
		RuntimeUtilities.DestroyVolume(m_Volume, true, false);
	}
}
