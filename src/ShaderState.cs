/*
 * Base for timed shader effects on a unit. Subclasses change materials in Apply, and once
 * updateTimer is set, Update feeds UpdateProperties a progress running from 0 toward 1 over
 * updateTime seconds, followed by a final call with timeOver true. ShaderStateSinglePass and
 * ShaderStateMultiPass derive from it, and the multi-pass one adds a material.
 */
using UnityEngine;

public class ShaderState : MonoBehaviour
{
    protected ShaderManager.State state = ShaderManager.State.Normal;
    protected ShaderManager.MultiPassState multiPassState = ShaderManager.MultiPassState.None;

    protected bool updateTimer = false;
    protected float updateTime = 1.0f;

    protected bool isMultiPass = false;

    [HideInInspector]
    public bool IsMultiPass() { return isMultiPass; }

    [HideInInspector]
    public UnitBase owner = null;
    protected float currTime = 0.0f;

    virtual protected void Update()
    {
        if (updateTimer == true)
        {
            currTime += Time.deltaTime;
            if (currTime < updateTime)
            {
                // Example: updateTime 2 and currTime 0.5 give f = 0.25; the end is signalled only
                // by the timeOver call with 1.
                float tTime = Mathf.Clamp(currTime / updateTime, 0.0f, 1.0f);
                UpdateProperties(tTime, false);
            }
            else
            {
                UpdateProperties(1.0f, true);
                updateTimer = false;
            }
        }
    }

    virtual protected void UpdateProperties(float f, bool timeOver)
    {

    }

    virtual public void Apply(Renderer[] renderers, GameObject go) { }

    virtual public void Restore(bool force = false)
    {
        // A forced restore runs the final step at once instead of waiting for the timer.
        if (force)
            UpdateProperties(1.0f, true);
        Reset();
    }

    virtual protected void Reset()
    {
        currTime = 0.0f;
    }

    /// <summary>
    /// Unlike ReleaseResource, this also removes the state from the owner's shaderStateList.
    /// </summary>
    protected void Deactive()
    {
        Reset();
        if (owner != null && owner.shaderStateList != null)
        {
            owner.shaderStateList.RemoveShaderState(this);
        }
        gameObject.SetActive(false);
    }

    public void ReleaseResource()
    {
        Reset();
        gameObject.SetActive(false);
    }

    public ShaderManager.State GetState()
    {
        return state;
    }

    public ShaderManager.MultiPassState GetMultiState()
    {
        return multiPassState;
    }
}

public class ShaderStateSinglePass : ShaderState
{
}

public class ShaderStateMultiPass : ShaderState
{
    public Material multiPassMaterial;
}
