/*
 * Ad interface that shows an ad and reports availability and callback receipt.
 */
using UnityEngine;

public interface IAdColonyFactory
{
    void Show();

    bool IsAvailable();

    bool ReceivesCallback();
}
