/*
 * Shows one incoming notification and sends the user's answer. SetNoti splits the "id;text"
 * payload and reads the server URL. SendResponse then issues a GET to /api/InNotificacion/{id},
 * carrying the answer in a Data header and the stored bearer token. When the request finishes,
 * with or without error, the notification object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class InNotification : MonoBehaviour
{
    private string texto;
    private string uri;
    public Text mensaje;
    /// <summary>
    /// Used if SendResponse runs before SetNoti, which also leaves uri null.
    /// </summary>
    private string idNoti = "1";

    public void SetNoti(string s)
    {
        uri = PlayerPrefs.GetString("URL");
        // Expects "id;text"; a string without ";" makes data[1] throw. The text keeps any ";" of its own.
        string[] data = s.Split(';', 2);
        idNoti = data[0];
        texto = data[1];
        mensaje.text = texto;
    }

    public void SendResponse(bool respuesta)
    {
        Debug.Log("en SendRegistrationIS");
        UnityWebRequest www = UnityWebRequest.Get(uri + "/api/InNotificacion/" + idNoti);
        www.SetRequestHeader("Data", respuesta.ToString());
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        Debug.Log("wait for user");
        StartCoroutine(WaitForResponse(www));
    }

    IEnumerator WaitForResponse(UnityWebRequest data)
    {
        yield return data.SendWebRequest();

        if (data.isHttpError || data.isNetworkError)
        {
            Debug.Log(data);
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
