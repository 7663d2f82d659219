using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GetZona : MonoBehaviour
{
    public Text checkLabel;

    public void SetLabel(string s)
    {
        this.checkLabel.text = s;
    }

    //Guarda la zona
    public void DeactiveActiveZona()
    {
        //Obtiene el string de zona que esta guardasdo
        string[] oldZona = PlayerPrefs.GetString("newZonas").Split(';');

        //Validacion de existencia
        bool existe = false;

        //creacion de una lista nueva que no contega la zona que se quiere sacar
        List<string> newZonas = new List<string>();

        foreach (var item in oldZona)
        {
            // Every entry equal to the label is removed, so duplicates are cleared together and
            // the zone toggles off.
            if (item == checkLabel.text)
            {
                existe = true;
            }
            else
            {
                newZonas.Add(item);
            }
        }
        //Existe significa que tiene que sacar la zona de la lista
        //No existe significa que tiene que agregar la zona de la lista
        if (existe == false)
        {
            // Added only when it was absent, so each call flips the zone between on and off.
            newZonas.Add(checkLabel.text);
        }
        //Envia la lsita para que se valide y guarde
        ListToprefab(newZonas);

    }

    //transforma la lista en un string separado por ";"
    void ListToprefab(List<string> lista)
    {
        string finalText = "";
        // Counts positions from 1 so the last element gets no trailing ";"; example ["A","B"]
        // gives "A;B".
        int finalContador = 1;

        foreach (var item in lista)
        {
            //Si es match con campo vacio, no agrega el string
            if (item == "" || item == null)
            {
                // Empty entries still advance the counter so the last-position check stays aligned
                // with lista.Count.
                finalContador = finalContador + 1;
            }
            else
            {
                //Si es el último objeto
                if (finalContador == lista.Count)
                {
                    // If the list ends with an empty entry no element matches lista.Count, leaving
                    // a trailing ";" that the next Split turns back into an empty entry.
                    finalText = finalText + item;
                }
                else
                {
                    finalText = finalText + item + ";";
                }
                finalContador = finalContador + 1;
            }
        }
        PlayerPrefs.SetString("newZonas", finalText);
        Debug.Log(finalText);
    }
}
