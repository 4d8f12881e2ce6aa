/*
 * Serializable payload that pairs an app key with a receipt string for a JSON request.
 */
using UnityEngine;

// JSON利用に必要
using System;

[Serializable]
public class RequestParams
{
    // 各アプリのapp_keyを入力してください。
    public string app_key;
    // サンプルのレシートです。検証時に送った情報がすべて含まれています。
    public string receipt;
}
