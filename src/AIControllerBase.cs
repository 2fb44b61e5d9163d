/*
 * Base for AI ship controllers: Awake caches the Ship found among the children and the Wave found
 * among the parents. JumpAway starts a coroutine that waits the given seconds, disables the ship,
 * sets HaveJumpedAway and raises OnJumpAway.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public abstract class AIControllerBase : MonoBehaviour
{
    public StellarRaider.Ships.Ship Ship { get; protected set; } = null;
    public StellarRaider.AI.Spawner.Wave Wave { get; protected set; } = null;

    [SerializeField] protected UnityEvent OnJumpAway = new UnityEvent();
    [SerializeField] protected UnityEvent OnJumpIn = new UnityEvent();

    public bool HaveJumpedAway { get; protected set; } = false;
    /// <summary>
    /// Subclasses that override this must call it, or Ship and Wave stay null.
    /// </summary>
    protected virtual void Awake()
    {
        Ship = GetComponentInChildren<StellarRaider.Ships.Ship>();
        Wave = GetComponentInParent<StellarRaider.AI.Spawner.Wave>();
    }

    public virtual void JumpAway(float delay= 0f)
    {
        StartCoroutine(DelayedJumpAway(delay));
    }

    protected virtual IEnumerator DelayedJumpAway(float delay )
    {
        yield return new WaitForSeconds(delay);
        Ship.enabled = false;
        HaveJumpedAway = true;
        OnJumpAway?.Invoke();
    }
}
