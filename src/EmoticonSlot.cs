using UnityEngine;

public class EmoticonSlot : MonoBehaviour
{
    [SerializeField] private Animation _anim;

    /// <summary>
    /// Restarts the animation from the beginning each time it is shown.
    /// </summary>
    public void SetActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
        if (isActive)
           _anim.Play(PlayMode.StopAll);
    }

    // Use this for initialization
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }
}
