using UnityEngine;

/// <summary>
/// Decides whether a drop on surface stands; false sends the dragged item back.
/// </summary>
public delegate bool DragDropDelegator(GameObject surface);
