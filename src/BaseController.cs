using UnityEngine;

/// <summary>
/// A layout that GameManager opens, runs and closes.
/// </summary>
public abstract class BaseController : MonoBehaviour {

	public abstract void Init();

	public virtual void Release(){
	}

	public virtual void Process(){
	}
}
