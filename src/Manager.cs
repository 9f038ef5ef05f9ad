using UnityEngine;

/// <summary>
/// Base for subsystems driven by GameManager. The defaults do nothing, so subclasses override only
/// what they need.
/// </summary>
public abstract class Manager : MonoBehaviour 
{	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public virtual void Startup()
	{
	
	}
	
	public virtual void Shutdown()
	{
	
	}
	
	public virtual void Reset()
	{
	
	}
}
