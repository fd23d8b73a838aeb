/*
 * Base component that holds the Behavior Designer tree and a virtual completion hook, which the
 * shown players override.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class BTPlayer : MonoBehaviour
{
    protected BehaviorTree _bt;

    public virtual void OnSequenceFinished()
    {
    }
}
