/*
 * Picks one of several outcomes at random, with a chance proportional to each outcome's weight.
 * weights and outcomes are parallel lists kept in step by index, and weightsSum caches their total
 * for Roll. Add together with the IEnumerable implementation lets a DiceRoll be filled with
 * collection-initializer syntax, such as { {1f, a}, {3f, b} }.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiceRoll<T> : IEnumerable, IEnumerable<KeyValuePair<float, T>>
{

    private List<float> weights;

    private List<T> outcomes;

    private float weightsSum;

    public DiceRoll()
    {
        this.weights = new List<float>();
        this.outcomes = new List<T>();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable<KeyValuePair<float, T>>)this).GetEnumerator();
    }

    /// <summary>
    /// Builds a snapshot list of (weight, outcome) pairs, so later changes to the lists don't
    /// affect a running enumeration.
    /// </summary>
    IEnumerator<KeyValuePair<float, T>> IEnumerable<KeyValuePair<float, T>>.GetEnumerator()
    {
        List<KeyValuePair<float, T>> objects = new List<KeyValuePair<float, T>>(this.outcomes.Count);
        for (int i = 0; i < this.outcomes.Count; i++)
        {
            objects.Add(new KeyValuePair<float, T>(this.weights[i], this.outcomes[i]));
        }
        return objects.GetEnumerator();
    }

    /// <summary>
    /// Returns the live list, and editing it directly does not update weightsSum.
    /// </summary>
    public List<float> Weights
    {
        get
        {
            return this.weights;
        }
    }

    public List<T> Outcomes
    {
        get
        {
            return this.outcomes;
        }
    }

    public void AddOutcome(float weight, T outcome)
    {
        if (weight <= 0f)
        {
            throw new ArgumentException("weight must not be <= 0.0");
        }
        this.weights.Add(weight);
        this.outcomes.Add(outcome);
        this.weightsSum += weight;
    }

    public void SetOutcomeWeight(float weight, T outcome)
    {
        if (weight <= 0f)
        {
            throw new ArgumentException("weight must not be <= 0.0");
        }
        // IndexOf finds the first equal outcome, so when an outcome was added twice only its first
        // entry changes.
        int index = this.outcomes.IndexOf(outcome);
        if (index == -1)
        {
            throw new ArgumentException("outcome not found");
        }
        this.weights[index] = weight;
        // The total is summed again from scratch rather than adjusted by the difference.
        this.weightsSum = 0f;
        for (int i = 0; i < this.weights.Count; i++)
        {
            this.weightsSum += this.weights[i];
        }
    }

    public T Roll()
    {
        if (this.weights.Count == 0)
        {
            throw new Exception("no outcomes added!");
        }
        // Random.value lies in [0,1], so roll lies in [0, weightsSum]. Example: weights 1 and 3
        // give a total of 4, and a value of 0.5 gives roll 2, which is above 1 but not above 1 +
        // 3, so the second outcome is chosen.
        float roll = UnityEngine.Random.value * this.weightsSum;
        float weightBelow = 0f;
        for (int i = 0; i < this.weights.Count; i++)
        {
            if (roll <= weightBelow + this.weights[i])
            {
                return this.outcomes[i];
            }
            weightBelow += this.weights[i];
        }
        // Reached only when float rounding leaves roll above the running total.
        return this.outcomes[this.outcomes.Count - 1];
    }

    /// <summary>
    /// Collection initializers call a method with this name.
    /// </summary>
    public void Add(float weight, T outcome)
    {
        this.AddOutcome(weight, outcome);
    }
}
