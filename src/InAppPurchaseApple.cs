/*
 * Inherits every default from InAppPurchaseProvider and adds nothing.
 */
using UnityEngine;

public class InAppPurchaseApple : InAppPurchaseProvider
{
}
