/*
 * Returns the outcome that was added last; on an empty DiceRoll the list indexer throws.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DiceRollExtensions
{

    public static T GetLastOutcome<T>(this DiceRoll<T> diceRoll)
    {
        List<T> outcomes = diceRoll.Outcomes;
        return outcomes[outcomes.Count - 1];
    }
}
