/*
 * Base for states bound to one GameObject: Register must run before gameObject or transform are
 * read, and OnEnter, OnUpdate and OnExit are empty hooks for subclasses to override.
 */
using UnityEngine;

public class BaseState
{
    private GameObject _gameObject;

    protected GameObject gameObject
    {
        get
        {
            return _gameObject;
        }
    }

    protected Transform transform
    {
        get
        {
            return _gameObject.transform;
        }
    }

    public virtual void Register(GameObject go)
    {
        _gameObject = go;
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {
    }
}
