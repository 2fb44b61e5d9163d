using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Usage: 
///     get a list of objects that ahve deterimined weighted random. There is no 
///     requirement to order or to have a 'total' weight equall to 1
///     
///         list.Add(new WeightedElement<ItemBeingSpawned>(objectA, spawnChance));
///         
///     using this class then you need to call 
///     
///         var spawnedItem = WeightedRandom.GetRandomItem(list);
/// </summary>
public static class WeightedRandom {
    /// <summary>
    /// Weights need not sum to 1 or be sorted. An empty collection is not supported, because index
    /// 0 is still returned for it.
    /// </summary>
    public static T GetRandomItem<T>(IList<IWeightedElement<T>> collection) {
        var weights = new float[collection.Count];

        for (var i = 0; i < collection.Count; i++) {
            weights[i] = collection[i].Weight;
        }

        var itemIndex = GetRandomWeightedIndex(weights);

        return collection[itemIndex].Value;
    }

    private static int GetRandomWeightedIndex(float[] weights) {
        // Get the total sum of all the weights.
        var weightSum = 0f;

        for (var i = 0; i < weights.Length; i++) {
            weightSum += weights[i];
        }

        // Step through all the possibilities, one by one, checking to see if each one is selected.
        var index = 0;
        // If every weight is zero, no check passes and the last item is picked.
        var lastIndex = weights.Length - 1;
        while (index < lastIndex) {
            // Do a probability check with a likelihood of weights[index] / weightSum.
            if (Random.Range(0, weightSum) < weights[index]) {
                return index;
            }

            // Remove the last item from the sum of total untested weights and try again.
            weightSum -= weights[index++];
        }

        // No other item was selected, so return very last index.
        return index;
    }
}
