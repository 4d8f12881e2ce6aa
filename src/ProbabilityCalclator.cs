/*
 * Random helpers: a percent-chance test, and weighted picks from a dictionary of weights, one
 * variant of which can also return nothing. All of them draw from UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class ProbabilityCalclator
{
    public static bool DetectFromPercent(int percent)
    {
        return DetectFromPercent((float)percent);
    }

    public static bool DetectFromPercent(float percent)
    {
        int decimalPointLength = 0;

        // Counts decimal places through the invariant string so the roll works in whole units. For
        // 12.5 there is one place, so the multiplier is 10, the threshold 1000 and val 125: a
        // 125-in-1000 chance.
        var percentArray = percent.ToString(CultureInfo.InvariantCulture).Split('.');

        if (percentArray.Length > 1)
        {
            decimalPointLength = percentArray[1].Length;
        }

        var multiplier = (int)Mathf.Pow(10, decimalPointLength);

        var threshold = 100 * multiplier;

        var val = (int)(multiplier * percent);

        // Integer Range excludes its upper bound, so 100 percent always passes and 0 never does.
        return UnityEngine.Random.Range(0, threshold) < val;
    }

    public static T DetermineFromDict<T>(Dictionary<T, int> targetDict)
    {
        var newDict = new Dictionary<T, float>();
        foreach (var item in targetDict)
        {
            newDict.Add(item.Key, item.Value);
        }

        return DetermineFromDict(newDict);
    }

    public static T DetermineFromDict<T>(Dictionary<T, float> targetDict)
    {
        var maxNum = 0f;
        foreach (var item in targetDict.Values)
        {
            maxNum += item;
        }

        // Walks the weights in enumeration order, subtracting each one. With A=1, B=3 and a roll
        // of 2.5, the remainder is 1.5 after A and -1.5 after B, so B is picked.
        var randomNum = UnityEngine.Random.Range(0f, maxNum);

        foreach (var item in targetDict)
        {
            randomNum -= item.Value;
            if(randomNum <= 0f)
            {
                return item.Key;
            }
        }
        // Fallback for a rounding remainder left after every weight; an empty dictionary reaches
        // this line and the index throws.
        return new List<T>(targetDict.Keys)[0];
    }

    public static T DetermineFromDictIncludeMissing<T>(Dictionary<T, float> targetDict, float totalPer)
    {
        // maxNum becomes the share of totalPer that the weights do not cover.
        var maxNum = totalPer;
        foreach (var item in targetDict.Values)
        {
            maxNum -= item;
        }

        var randomNum = UnityEngine.Random.Range(0f, totalPer);

        // A random amount up to half that missing share comes off the roll. With totalPer 100 and
        // weights summing to 80, maxNum is 20, so up to 10 is removed, and a roll at or below that
        // returns default.
        var additionalValue = UnityEngine.Random.Range(0f, maxNum / 2);

        randomNum -= additionalValue;

        if(randomNum <= 0f)
        {
            return default(T);
        }

        foreach (var item in targetDict)
        {
            randomNum -= item.Value;
            if (randomNum <= 0f)
            {
                return item.Key;
            }
        }
        // Also default when the roll outlasts every weight.
        return default(T);
    }
}
