/*
 * Plays a reward fly-in. Create instantiates the popup under PopupManager, and SetInfo clones
 * goodNum copies of the chosen good template and spreads them out from the start point. Two
 * chained coroutines then send the goods to the end point and destroy the popup. Each stage waits
 * for the slowest good of the previous one, using random times between half of and the full
 * configured maximum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupObtainer : UIPopup
{
    /// <summary>
    /// The ordinal picks the template in _listGoGoodType, so the list order must be GOLD at 0, CASH
    /// at 1 and COST at 2.
    /// </summary>
    public enum GOOD_TYPE
    {
        GOLD,
        CASH,
        COST
    }

    [SerializeField]
    private float _maxSpreadRange;
    [SerializeField]
    private float _maxSpreadTime;
    [SerializeField]
    private float _maxCollectTime;

    [SerializeField]
    private List<GameObject> _listGoGoodType = new List<GameObject>();

    private List<ObtainerGood> _listObtainGood = new List<ObtainerGood>();

    public static void Create(GOOD_TYPE goodType, GameObject goStartPoint, GameObject goEndPoint, int goodNum)
    {
        GameObject goItem = Instantiate(Resources.Load("PopupObtainer")) as GameObject;
        goItem.transform.parent = PopupManager.Instance.transform;
        goItem.transform.localPosition = Vector3.zero;
        goItem.transform.localScale = Vector3.one;
        PopupObtainer popup = goItem.GetComponent<PopupObtainer>();
        popup.SetInfo(goodType, goStartPoint, goEndPoint, goodNum);
    }

    public void SetInfo(GOOD_TYPE goodType, GameObject goStartPoint, GameObject goEndPoint, int goodNum)
    {
        foreach (GameObject target in _listGoGoodType)
        {
            // Instantiate copies the templates, so the clones made below start with these tweens
            // already disabled.
            TweenPosition[] tweenPos = target.gameObject.GetComponents<TweenPosition>();
            foreach (UITweener tween in tweenPos)
            {
                tween.enabled = false;
            }
        }
        _listObtainGood.Clear();
        for (int i = 0; i < goodNum; i++)
        {
            GameObject goGood = Instantiate(_listGoGoodType[(int)goodType]);
            goGood.transform.parent = transform;
            goGood.transform.localPosition = Vector3.zero;
            goGood.transform.localScale = Vector3.one;
            _listObtainGood.Add(goGood.GetComponent<ObtainerGood>());
        }

        float maxSpreadOut = 0.0f;
        foreach (ObtainerGood good in _listObtainGood)
        {
            // With a _maxSpreadTime of 1.0, each spread lasts between 0.5 and 1.0 seconds, and
            // maxSpreadOut ends up as the largest value drawn.
            float time = Random.Range(_maxSpreadTime / 2.0f, _maxSpreadTime);
            good.Init(goStartPoint, goEndPoint, _maxSpreadRange);
            good.OnSpread(time);
            if (time >= maxSpreadOut)
            {
                maxSpreadOut = time;
            }
        }
        // Collection begins 0.2 seconds before the slowest spread ends; for example, it starts at
        // 0.7 when the slowest spread took 0.9.
        StartCoroutine(CollectGoods(maxSpreadOut - 0.2f));
    }

    public IEnumerator CollectGoods(float timeInterval)
    {
        yield return new WaitForSeconds(timeInterval);
        float highestCollectTime = 0.0f;
        foreach (ObtainerGood good in _listObtainGood)
        {
            float time = Random.Range(_maxCollectTime / 2.0f, _maxCollectTime);
            good.OnCollect(time);
            if (time >= highestCollectTime)
            {
                highestCollectTime = time;
            }
        }
        // The popup is destroyed only after the longest collect time, so no good disappears while
        // it is still moving.
        StartCoroutine(RemovePopup(highestCollectTime));
    }

    public IEnumerator RemovePopup(float timeInterval)
    {
        yield return new WaitForSeconds(timeInterval);
        Destroy(gameObject);
    }
    void Start()
    {
    }

    void Update()
    {
    
    }
}
