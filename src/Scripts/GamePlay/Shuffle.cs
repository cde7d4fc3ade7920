using System;
using System.Collections.Generic;

public static class Shuffle {
    private static Random random = new Random();

    /// <summary>
    /// Fisher–Yates shuffle in place. At i = 0 the swap is with itself and changes nothing.
    /// </summary>
    public static void ShuffleList<T>(IList<T> list) {
        if (list.Count > 1)// If there are more than one item
        {
            for (int i = list.Count - 1; i >= 0; i--) {
                T tempItem = list[i];// Cache the current item
                int randomIndex = random.Next(i + 1);// Pick a random index
                list[i] = list[randomIndex];// Move the item at the random position to the current position
                list[randomIndex] = tempItem;// Move the current item to the random position
            }
        }
    }

    /// <summary>
    /// Shuffles every cell as one flat row-major sequence. With 4 columns, flat index 9 maps to row
    /// 2, column 1.
    /// </summary>
    public static void Shuffle2DArray<T>(T[,] array) {
        int length = array.GetLength(1);

        for (int i = array.Length - 1; i > 0; i--) {
            int k = i / length;
            int l = i % length;
            int randIndex = random.Next(i + 1);
            int m = randIndex / length;
            int n = randIndex % length;
            T temp = array[k, l];
            array[k, l] = array[m, n];
            array[m, n] = temp;
        }
    }


}
