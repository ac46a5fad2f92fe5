/*
 * A plain title-and-body popup whose data accepts either literal strings or localisation keys.
 */
using UnityEngine;


public class MessagePopup : ZalnoviaPopupBase<MessagePopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public Data(string title, string body) : base(title, body)
        {
        }

        public Data(LocalisationKeys title, LocalisationKeys body) : base(title, body)
        {
        }
    }
}
