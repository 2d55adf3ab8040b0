/*
 * Shows an animated status readout for one purchased item: durability percent, rental uses left or
 * stolen time left. Set subscribes to the item's durability-change event. Each change goes through
 * Display(loss), which chooses rent, stolen or durability from the item's state and starts one
 * coroutine through Durability, Rent or Stolen. Each coroutine shows the starting value, waits a
 * second, tweens toward the end value, and hides the herp panel three seconds after the tween
 * starts. Each starter stops the stored coroutine first, so only one runs at a time.
 */
using Shop;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DurabilityGUIElement : MonoBehaviour
{
    public Text text;
    public HerpElement herp;
    public Image sprite;

    /// <summary>
    /// Tween handle shared by all three display coroutines and passed by ref to ActionTween.Start.
    /// </summary>
    private TweenRunner<ActionTween> currentTween;
    /// <summary>
    /// The display coroutine now running. Each starter stops it before starting a new one, so two
    /// readouts never write to the text at once.
    /// </summary>
    private IEnumerator currentCoroutine;
    /// <summary>
    /// Item whose OnDurabilityChange this element listens to; null means nothing is shown.
    /// </summary>
    private PurchasedItem cachedPurchasedItem;

    /// <summary>
    /// Moves the subscription from the previous item to the new one. Passing null only
    /// unsubscribes, and the next Display hides the panel.
    /// </summary>
    internal void Set(PurchasedItem purchasedItem)
    {
        if (cachedPurchasedItem != null)
        {
            cachedPurchasedItem.OnDurabilityChange -= this.OnDurabilityChange;
        }

        cachedPurchasedItem = purchasedItem;

        if (purchasedItem != null)
        {
            RalroRoLogger.Log("Set " + purchasedItem.Item.Name);
            purchasedItem.OnDurabilityChange += this.OnDurabilityChange;
        }
    }

    /// <summary>
    /// Unsubscribes so the item's event keeps no handler pointing at a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if (cachedPurchasedItem != null)
        {
            cachedPurchasedItem.OnDurabilityChange -= this.OnDurabilityChange;
        }
    }

    internal void OnDurabilityChange(ItemDurabilityLoss loss)
    {
        Display(loss);
    }
    
    /// <summary>
    /// Shows the item's current state without change: from and to are the same value, so the tween
    /// leaves the number as it is. Rented is checked before Stolen, and both before durability.
    /// </summary>
    public void Display()
    {
        if (cachedPurchasedItem == null)
        {
            herp.hide();
            return;
        }

        GetComponent<Image>().sprite = cachedPurchasedItem.Item.Sprite;

        if (cachedPurchasedItem.Rented)
        {
            Rent(cachedPurchasedItem.Rented.UsesLeft, cachedPurchasedItem.Rented.UsesLeft);
        }
        else if (cachedPurchasedItem.Stolen)
        {
            Stolen(cachedPurchasedItem.Stolen);
        }
        else
        {
            Durability(cachedPurchasedItem.durabilityInPercentage, cachedPurchasedItem.durabilityInPercentage);
        }
    }

    /// <summary>
    /// Animates only when the loss reports rent or durability lost, using its from/to values. A
    /// null loss, or one with neither flag set, falls back to the parameterless Display().
    /// </summary>
    private void Display(ItemDurabilityLoss loss)
    {
        if (cachedPurchasedItem == null)
        {
            herp.hide();
            return;
        }

        GetComponent<Image>().sprite = cachedPurchasedItem.Item.Sprite;

        if (loss != null && (loss.RentLost || loss.DurabilityLost))
        {

            if (cachedPurchasedItem.Rented)
            {
                Rent(loss.RentFrom, loss.RentTo);
            }
            else if (cachedPurchasedItem.Stolen)
            {
                Stolen(cachedPurchasedItem.Stolen);
            }
            else
            {
                Durability(loss.DurabilityFrom, loss.DurabilityTo);
            }
        }
        else
        {
            Display();
        }
    }

    /// <summary>
    /// The GameObject is activated first because Unity cannot start a coroutine on an inactive
    /// object.
    /// </summary>
    public void Durability(int from, int to)
    {
        gameObject.SetActive(true);

        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }

        currentCoroutine = LooseDurabilityCoroutine(from, to);
        StartCoroutine(currentCoroutine);
    }

    public void Rent(int from, int to)
    {
        gameObject.SetActive(true);

        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }

        currentCoroutine = LooseRentCoroutine(from, to);
        StartCoroutine(currentCoroutine);
    }

    public void Stolen(Stolen stolenitem)
    {
        gameObject.SetActive(true);

        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }

        currentCoroutine = DisplayTimeCoroutine(stolenitem);
        StartCoroutine(currentCoroutine);
    }

    /// <summary>
    /// Shows the start value for one second, then tweens it with SmoothStep over one second,
    /// truncating to int. Values below 5 show the repair warning, and values of 20 or less turn
    /// red. For example, going from 30 to 10 shows 20% in red at the tween midpoint. Eternal items
    /// always show the eternal text, but the colour still follows the value.
    /// </summary>
    IEnumerator LooseDurabilityCoroutine(int from, int to)
    {
        herp.show();

        text.color = from <= 20 ? Color.red : Color.white;

        if (cachedPurchasedItem.Eternal)
        {
            text.text = LanguageManager.Get("item_durability_warning_eternal");
        }
        else
        {
            if (from < 5)
            {
                text.text = LanguageManager.Get("item_durability_warning_needrepair");
            }
            else
            {
                text.text = from + "%";
            }
        }


        yield return new WaitForSeconds(1f);

        ActionTween.Start(this, ref currentTween, (float perc) =>
        {
            var val = (int)Mathf.SmoothStep(from, to, perc);
            
            if (cachedPurchasedItem.Eternal)
            {
                text.text = LanguageManager.Get("item_durability_warning_eternal");
            }
            else
            {
                if (val < 5)
                {
                    text.text = LanguageManager.Get("item_durability_warning_needrepair");
                }
                else
                {
                    text.text = val + "%";
                }
            }

            text.color = val <= 20 ? Color.red : Color.white;
        }, 1f);

        yield return new WaitForSeconds(3f);

        herp.hide();
    }

    /// <summary>
    /// Uses the same timing for rental uses: below 1 shows out of use, exactly 1 shows last use,
    /// and anything else shows a count, red at 2 or fewer. Going from 3 to 2, the midpoint gives
    /// (int)2.5, so "2 uses left".
    /// </summary>
    IEnumerator LooseRentCoroutine(int from, int to)
    {
        herp.show();
        
        if (from < 1)
        {
            text.text = LanguageManager.Get("item_durability_warning_outofuse");
        }
        else if (from == 1)
        {
            text.text = LanguageManager.Get("item_durability_warning_lastuse");
        }
        else
        {
            text.text = from + " uses left";
        }

        text.color = from <= 2 ? Color.red : Color.white;
        
        yield return new WaitForSeconds(1f);

        ActionTween.Start(this, ref currentTween, (float perc) =>
        {
            var val = (int)Mathf.SmoothStep(from, to, perc);

            if (val < 1)
            {
                text.text = LanguageManager.Get("item_durability_warning_outofuse");
            }
            else if (val == 1)
            {
                text.text = LanguageManager.Get("item_durability_warning_lastuse");
            }
            else
            {
                text.text = val + " uses left";
            }

            text.color = val <= 2 ? Color.red : Color.white;
        }, 1f);

        yield return new WaitForSeconds(3f);

        herp.hide();
    }

    /// <summary>
    /// Counts down the stolen item's time left. The tween ignores its progress value and re-reads
    /// TimeLeft on each step for three seconds, so the text keeps ticking. Zero or negative time
    /// shows the timeout text. The colour is set only once, at the start, and is red at five
    /// minutes or less.
    /// </summary>
    IEnumerator DisplayTimeCoroutine(Stolen stolenitem)
    {
        herp.show();

        if (stolenitem.TimeLeft.Ticks <= 0)
        {
            text.text = LanguageManager.Get("item_durability_warning_timeout");
        }
        else
        {
            text.text = RalroRo.Helpers.DateHelper.GetFormattedTime(stolenitem.TimeLeft);
        }

        text.color = stolenitem.TimeLeft.TotalMinutes <= 5 ? Color.red : Color.white;

        yield return new WaitForSeconds(1f);

        ActionTween.Start(this, ref currentTween, (float perc) =>
        {
            if (stolenitem.TimeLeft.Ticks <= 0)
            {
                text.text = LanguageManager.Get("item_durability_warning_timeout");
            }
            else
            {
                text.text = RalroRo.Helpers.DateHelper.GetFormattedTime(stolenitem.TimeLeft);
            }
        }, 3f);

        yield return new WaitForSeconds(3f);

        herp.hide();
    }

    public string Func(int per)
    {
        return per + "%";
    }
}
