/*
 * Fills ten slots with random integers from -100 to 99, checks whether they are already ascending
 * by sorting a copy and comparing, then logs them joined by underscores.
 */
using System;
using UnityEngine;

public class Test1 : MonoBehaviour
{
    private string _log;
    private int[] _numbers;

    void Start()
    {
        _numbers = new int[10];
        Randomize(_numbers);
        CheckSort(_numbers);
        Debugs(_numbers);
    }

    void Randomize(int[] numbers)
    {
        for (int i = 0; i < numbers.Length; i++)
        {
            numbers[i] = UnityEngine.Random.Range(-100, 100);
        }
    }

    void Sort(int[] numbers)
    {
        Debug.Log("SORTING ENABLED!");
        // Swapping whenever numbers[i] < numbers[j] over all pairs leaves ascending order; for
        // {3,1} the only swap is at i=1, j=0, giving {1,3}.
        for (int i = 0; i < numbers.Length; i++)
        {
            for (int j = 0; j < numbers.Length; j++)
            {
                if (numbers[i] < numbers[j])
                {
                    int tmp = numbers[i];
                    numbers[i] = numbers[j];
                    numbers[j] = tmp;
                }
            }
        }
    }
    void Debugs(int[] numbers)
    {
        for (int i = 0; i < numbers.Length; i++)
        {
            // _log starts as null, which concatenates as empty, so the log reads like "5_-3_" with a
            // trailing underscore.
            _log += numbers[i] + "_";
        }
        Debug.Log(_log);
    }

    void CheckSort(int[] numbers)
    {
        int[] sorted = new int[numbers.Length];
        // Sorting a copy leaves numbers unchanged, so the loop below compares the original order
        // against the sorted one.
        Copy(sorted, numbers);
        Sort(sorted);
        for (int i = 0; i < numbers.Length; i++)
        {
            // The first differing position ends the check with the error message.
            if (numbers[i] != sorted[i])
            {
                Debug.Log("Error, is not sorted");
                return;
            }
        }
        Debug.Log("Yes, is sorted");
    }

    void Copy(int[] destination, int[] source)
    {
        for (int i = 0; i < destination.Length; i++)
        {
            destination[i] = source[i];
        }
    }
}
