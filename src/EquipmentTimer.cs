/*
 * Shows the countdown ring of the active equipment item and plays its loop and alert sounds.
 * StartTimer loads the item and runs TimerCoroutine, which drains Circle from 1 to 0 over the
 * item's Duration. While it drains, the coroutine recolors the ring and steps State from White to
 * Yellow to Red as the remaining time falls, and each State change reschedules the alert sound.
 * Both timing out and a button press end through TimerFinished, which reports the item to
 * Equipment. Recharge refills the ring and then restarts the timer with the same item.
 */
using System.Collections;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentTimer : MonoBehaviour {
    public enum TimerState
    {
        White,
        Yellow,
        Red
    }


    private TimerState state = TimerState.White;
    public TimerState State
    {
        get { return state; }
        set
        {

            // Only a real change reschedules the alert, so setting the same state every frame
            // keeps the InvokeRepeating cadence running.
            if(state != value)
            {
                state = value;
                StateChanged();
            }


        }
    }

    public Image Circle;
    public Image Icon;
    public Color StartColor;
    public Color YellowColor;
    public Color RedColor;

    
    Shop.PurchasedItem purchasedItem;
    // Null until the first timer starts its loop sound, so each stop checks for it.
    AudioSourceComp ambientSound;

    public bool IsActive;
    public void SetTimer(Shop.PurchasedItem item)
    {
        if (RechargeEnumerator != null)
            StopCoroutine(RechargeEnumerator);
        purchasedItem = item;
        
        Circle.gameObject.SetActive(true);
        Icon.sprite = item.Item.Sprite;
        Circle.fillAmount = 1;
        IsActive = true;
    }

    public void StartTimer(Shop.PurchasedItem item)
    {
        SetTimer(item);
        // The coroutine is started and stopped by name, because StopCoroutine with a string only
        // stops coroutines that were started with that string.
        StopCoroutine("TimerCoroutine");
        StartCoroutine("TimerCoroutine", item);
        State = TimerState.White;
        if (ambientSound) ambientSound.Stop();
        ambientSound = AudioManager.Assets_Sounds_SoundSFX_Equipments_SFX_Shield_LP_wav.Play();
    }

    public void ResetTimer()
    {
		if (RechargeEnumerator != null)
			StopCoroutine(RechargeEnumerator);
        Circle.gameObject.SetActive(false);
        StopCoroutine("TimerCoroutine");
        if (ambientSound) ambientSound.Stop();
        State = TimerState.White;
    }

    IEnumerator TimerCoroutine(Shop.PurchasedItem item)
    {
        float duration = item.CurrentLevel.Duration;
        // A negative Duration becomes int.MaxValue seconds, which in practice never runs out.
        duration = duration < 0 ? int.MaxValue : duration;
        
        bool prepareSent = false;

        float t = 1;
        while (t > 0)
        {
            t -= Time.deltaTime / duration;
            Circle.fillAmount = t; 
            
            // t*duration is the remaining time in seconds: with Duration 10, t at 0.4 leaves 4 s
            // (Yellow), and t at 0.15 leaves 1.5 s (Red, plus the one-time deactivation warning).
            // A Duration under 2 sends the warning on the first frame.
            if(t*duration < 2 && !prepareSent)
            {
                Equipment.PrepareItemToDeactivation();
                prepareSent = true;
            }
          
            Circle.color = ColorHelper.Lerp(new Color[] { RedColor,YellowColor,StartColor }, t);

            if (t * duration < 2) State = TimerState.Red;
            else if (t * duration < 5) State = TimerState.Yellow;
            else State = TimerState.White;

            yield return null;
        }

        AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerOut_wav.Play();
        TimerFinished();
    }

    private void TimerFinished()
    {
        IsActive = false;
        Circle.gameObject.SetActive(false);
        Equipment.OnTimerFinished(purchasedItem);
        State = TimerState.White;
        if (ambientSound) ambientSound.Stop();
    }

    public void StopTimer()
    {
        StopCoroutine("TimerCoroutine");
        TimerFinished();
    }

    void StateChanged()
    {
        // Yellow beeps once a second and Red twice a second; each case cancels first, so only one
        // repeat runs at a time.
        switch (State)
        {
            case TimerState.White:
                CancelInvoke("ClipSound");
                break;
            case TimerState.Yellow:
                CancelInvoke("ClipSound");
                InvokeRepeating("ClipSound",1, 1);
                break;
            case TimerState.Red:
                CancelInvoke("ClipSound");
                InvokeRepeating("ClipSound",0.5f, 0.5f);

                break;
        }
    }

    void ClipSound()
    {
        AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerAlert_wav.Play();
    }

    public void OnButtonDown()
    {
        if (IsActive)
            StopTimer();
    }

    IEnumerator RechargeRoutine()
    {
        StopCoroutine("TimerCoroutine");
		// Refills from the current fill at one unit per second, so an empty ring takes about a
		// second before the timer restarts.
		float t = Circle.fillAmount;
        while (t <= 1)
        {
            t += Time.deltaTime;
            Circle.fillAmount = t;
            Circle.color = ColorHelper.Lerp(new Color[] { RedColor, YellowColor, StartColor }, t);
            yield return null;
        }
        StartTimer(purchasedItem);
    }
    
	IEnumerator RechargeEnumerator = null;
    public void Recharge()
    {
        // A second call is ignored while RechargeEnumerator is set.
        if (RechargeEnumerator != null) return;
        RechargeEnumerator = RechargeRoutine();
        StartCoroutine(RechargeEnumerator);
    }
}
