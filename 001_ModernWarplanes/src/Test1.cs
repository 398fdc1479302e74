using System;
using UnityEngine;

public class Test1 : MonoBehaviour
{
    private string s1;
    private int[] a;

    void Start()
    {
        a = new int[10];
        // The array is filled in place, and CheckSort then compares it against a sorted copy of
        // itself.
        Randomize(a);
        CheckSort(a);
        Debugs(a);
    }

    void Randomize(int[] mass)
    {
        for (int i = 0; i < mass.Length; i++)
        {
            // The integer overload excludes the upper bound, so values fall in -100..99.
            mass[i] = UnityEngine.Random.Range(-100, 100);
        }
    }

    void Sort(int[] mass)
    {
        Debug.Log("SORTING ENABLED!");
        for (int i = 0; i < mass.Length; i++)
        {
            for (int j = 0; j < mass.Length; j++)
            {
                if (mass[i] < mass[j])
                {
                    int tmp = mass[i];
                    mass[i] = mass[j];
                    mass[j] = tmp;
                }
            }
        }
    }
    void Debugs(int[] mass)
    {
        for (int i = 0; i < mass.Length; i++)
        {
            // s1 starts as null, which concatenates as empty, so the log reads like "5_-3_" with a
            // trailing underscore.
            s1 += mass[i] + "_";
        }
        Debug.Log(s1);
    }

    void CheckSort(int[] mass)
    {
        // Sort works in place, so it runs on a copy and the original stays available for
        // comparison.
        int[] n = new int[mass.Length];
        Copy(n, mass);
        Sort(n);
        for (int i = 0; i < mass.Length; i++)
        {
            if (mass[i] != n[i])
            {
                Debug.Log("Error, is not sorted");
                return;
            }
        }
        Debug.Log("Yes, is sorted");
    }

    void Copy(int[] mass, int[] mass2)
    {
        for (int i = 0; i < mass.Length; i++)
        {
            mass[i] = mass2[i];
        }
    }
}
