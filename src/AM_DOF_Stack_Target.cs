/*
 * Keeps a target in focus: it creates a high-priority post-processing volume that holds only a
 * depth-of-field override, then each frame sets the override's focus distance to this object's
 * distance from the target.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class AM_DOF_Stack_Target : MonoBehaviour
{
    private PostProcessVolume m_Volume;
    private AMDepthOfField m_DepthOfField;
    public Transform focusTarget;

    void OnEnable ()
    {
        if(focusTarget == null) { focusTarget = man.player.transform; }
        // Re-enabling would otherwise stack a second volume, since OnEnable can run again without
        // OnDestroy running in between.
        if(m_Volume != null) { RuntimeUtilities.DestroyVolume(m_Volume, true, false); }
        m_DepthOfField = ScriptableObject.CreateInstance<AMDepthOfField>();
        m_DepthOfField.enabled.Override(true);
        m_DepthOfField.focusDistance.Override(Vector3.Distance(transform.position, focusTarget.position));
        m_Volume = PostProcessManager.instance.QuickVolume(gameObject.layer, 100f, m_DepthOfField);
    }
	
	void Update ()
    {
        m_DepthOfField.focusDistance.value = Vector3.Distance(transform.position, focusTarget.position);
    }

    void OnDestroy()
    {
        RuntimeUtilities.DestroyVolume(m_Volume, true, false);
    }
}
