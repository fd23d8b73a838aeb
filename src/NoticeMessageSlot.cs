/*
 * Renders one message list entry in either a new or a read layout. Both layouts get the same title
 * and expiry countdown, and a click opens the notice page for the message. NoticeInfo messages
 * choose the layout from their isNew flag; any other message type is shown as new with the present
 * icon.
 */
using UnityEngine;

public class NoticeMessageSlot : MonoBehaviour
{
    [SerializeField]
    private AceSwitch _switchMessage;
    [SerializeField]
    private AceSpriteChanger _sprChangerIconNew;
    [SerializeField]
    private AceSpriteChanger _sprChangerIconRead;
    [SerializeField]
    private UILabel _lbTitleNew;
    [SerializeField]
    private UILabel _lbTitleRead;
    [SerializeField]
    private AceTimer _timerExpireNew;
    [SerializeField]
    private AceTimer _timerExpireRead;

    private MessageInfo _messageInfo;

    public void SetInfo(MessageInfo messageInfo)
    {
        _messageInfo = messageInfo;

        _lbTitleNew.text = _messageInfo.title;
        _lbTitleRead.text = _messageInfo.title;
        // The difference between expiry and server time is divided by 1000 with integer truncation
        // before it reaches the timers: a difference of 90500 gives 90. An already expired message
        // gives a negative value.
        long distance = (long)(_messageInfo.expireDate - GameContext.Instance.ServerTime) / 1000;
        _timerExpireNew.SetTimer((float)distance);
        _timerExpireRead.SetTimer((float)distance);

        if (_messageInfo is NoticeInfo)
        {
            NoticeInfo noticeInfo = _messageInfo as NoticeInfo;
            if (noticeInfo.isNew == true)
            {
                _switchMessage.SetCase("new");
                _sprChangerIconNew.SetSprite("notice");
            }
            else
            {
                _switchMessage.SetCase("read");
                _sprChangerIconRead.SetSprite("notice2");
            }
        }
        else
        {
            _switchMessage.SetCase("new");
            _sprChangerIconNew.SetSprite("present");
        }
    }

    public void OnClickSlot()
    {
        PopupNoticePage.Create(_messageInfo);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
