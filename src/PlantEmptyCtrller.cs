/*
 * Shows either the upgrade image or the plant image of an empty slot, and applies a new sprite at
 * native size only when the plant image is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PlantEmptyCtrller : MonoBehaviour
    {
        [SerializeField] private Image m_ImgPlant;
        [SerializeField] private Image m_ImgUpgrade;

        public void SetState(bool canUp, Sprite spr)
        {
            m_ImgUpgrade.gameObject.SetActive(canUp);
            m_ImgPlant.gameObject.SetActive(!canUp);
            if (spr != null && m_ImgPlant.gameObject.activeSelf) 
            {
                m_ImgPlant.sprite = spr;
                m_ImgPlant.SetNativeSize();
            }
        }
    }
}
