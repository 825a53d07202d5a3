using System;
using UnityEngine;

/// <summary>The bonuses window; holds the one-time mail-subscribe bonus.</summary>
public class BonusesUI : SingletonObject<BonusesUI>
{
    /// <summary>A bonus given once for subscribing to the mail news; taken state kept in PlayerPrefs.</summary>
    [Serializable]
    public class MailSubscribeBonus
    {
        private const string TakenKey = "bonus.mailSubscribe";

        public CurrencyCost bonus;
        /// <summary>Offer shown until the bonus is taken.</summary>
        public GameObject offer;

        public bool IsTaken
        {
            get { return PlayerPrefs.GetInt(TakenKey, 0) == 1; }
        }

        public void Save()
        {
            PlayerPrefs.SetInt(TakenKey, 1);
        }

        public void UpdateState()
        {
            if (offer != null)
                offer.SwitchActive(!IsTaken);
        }
    }

    public MailSubscribeBonus mailSubscribe;

    void Start()
    {
        mailSubscribe.UpdateState();
    }
}
