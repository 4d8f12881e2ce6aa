/*
 * Serializable shape of a JSON response, with every field kept as a string.
 */
using UnityEngine;

// JSON利用に必要
using System;

[Serializable]
public class RequestResult
{
    public string status;
    public string message;
    public string result;
    public string success;
}
