/*
 * Controls the gift box button. The wait before the next box grows with the number of boxes
 * claimed and runs from the last claim time in PlayerDataManager. Start shows the ready state or
 * starts a one-second countdown, and the countdown switches the button back to ready when it
 * reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GiftManager : MonoBehaviour
{
    [Header("References")]
    public Button giftButton;
    public Animator readyIcon;
    public GameObject disabledIcon;
    public GameObject timer;
    public Text timerText;

    public static GiftManager Instance;

    List<float> giftBoxWaitingTimes;

    IEnumerator giftReadyCountdown;

    void Awake()
    {
        Instance = this;

        // Waits in seconds, indexed by boxes claimed: 0, 300, 600, 1800, 3600 and 10800. Any count
        // above five uses the last entry.
        giftBoxWaitingTimes = new List<float>();
        giftBoxWaitingTimes.Add(00f * 0);
        giftBoxWaitingTimes.Add(05f * 60);
        giftBoxWaitingTimes.Add(10f * 60);
        giftBoxWaitingTimes.Add(30f * 60);
        giftBoxWaitingTimes.Add(60f * 60);
        giftBoxWaitingTimes.Add(180f * 60);
    }

    void Start()
    {
        bool isGiftBoxAvailable = IsGiftBoxAvailable();
        SetGiftReady(isGiftBoxAvailable);
    }

    public void OpenGift()
    {
        readyIcon.SetTrigger("Open");
    }

    /// <summary>
    /// Subtracts a second before displaying, so 65 first shows 01:04. At 0 it shows 00:00 and
    /// becomes ready a second later; an input of 0 makes the box ready at once.
    /// </summary>
    IEnumerator GiftReadyCountdown_Coroutine(int timeUntilReady)
    {
        System.TimeSpan timeRemaining = new System.TimeSpan(0, 0, timeUntilReady);
        System.TimeSpan minusOneSecond = new System.TimeSpan(0, 0, -1);

        while (timeRemaining.TotalSeconds > 0)
        {
            timeRemaining = timeRemaining.Add(minusOneSecond);
            // Minutes come from TotalMinutes, so a wait of three hours first reads 179:59 rather
            // than wrapping.
            timerText.text = ((int)timeRemaining.TotalMinutes).ToString("d2") + ":" + timeRemaining.Seconds.ToString("d2");
            yield return new WaitForSeconds(1f);
        }

        SetGiftReady(true);

        giftReadyCountdown = null;
    }

    public void SetGiftReady(bool isReady)
    {
        if (isReady)
        {
            readyIcon.gameObject.SetActive(true);
            readyIcon.SetTrigger("Ready");
            disabledIcon.SetActive(false);
            timer.SetActive(false);
            giftButton.interactable = true;
        }
        else
        {
            giftButton.interactable = false;
            readyIcon.gameObject.SetActive(false);
            disabledIcon.SetActive(true);
            timer.SetActive(true);
            int timeUntilReady = CalculateTimeUntilNextBox();

            // Stops an earlier countdown so that only one coroutine writes the timer text.
            if (giftReadyCountdown != null)
            {
                StopCoroutine(giftReadyCountdown);
            }
            giftReadyCountdown = GiftReadyCountdown_Coroutine(timeUntilReady);
            StartCoroutine(giftReadyCountdown);
        }
    }

    bool IsGiftBoxAvailable()
    {
        int numClaimed = PlayerDataManager.Instance.NumberOfGiftBoxesClaimed;
        double secondsSincePreviousBox = (System.DateTime.Now - PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed).TotalSeconds;
        // The box is available once the elapsed seconds reach the wait for the clamped claim
        // count.
        return secondsSincePreviousBox >= giftBoxWaitingTimes[Mathf.Clamp(numClaimed, 0, giftBoxWaitingTimes.Count - 1)];
    }

    int CalculateTimeUntilNextBox()
    {
        int numClaimed = PlayerDataManager.Instance.NumberOfGiftBoxesClaimed;
        float waitingTime = giftBoxWaitingTimes[Mathf.Clamp(numClaimed, 0, giftBoxWaitingTimes.Count - 1)];
        // The result is clamped at zero and truncated: a 600 second wait with 250.7 seconds
        // elapsed gives 349.
        int timeUntilNextBox = (int)Mathf.Clamp((float)(waitingTime - (System.DateTime.Now - PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed).TotalSeconds), 0, float.MaxValue);
        return timeUntilNextBox;
    }
}
