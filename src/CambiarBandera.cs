/*
 * Swaps the flag image to match the dropdown: index 0 shows bandera1, index 1 shows bandera2.
 */
using UnityEngine;
using UnityEngine.UI;

public class CambiarBandera : MonoBehaviour
{

    public Image myImagen;
    public Sprite bandera1;
    public Sprite bandera2;
    public Dropdown dp;

    public void ChangeBandera()
    {
        print(dp.value);
        if (dp.value == 1)
        {
            myImagen.sprite = bandera2;
        }
        // Any other index leaves the sprite unchanged.
        if (dp.value == 0)
        {
            myImagen.sprite = bandera1;
        }
    }

}
