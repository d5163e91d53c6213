/*
 * Shows the invitation hint for invite-unlocked slots and the ad hint otherwise, never both at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PlantLockCtrller : MonoBehaviour
    {
        [SerializeField] private GameObject m_ObjInviteHint;
        [SerializeField] private GameObject m_ObjAdHint;

        public void SetState(bool invite)
        {
            m_ObjInviteHint.SetActive(invite);
            m_ObjAdHint.SetActive(!invite);
        }
    }
}
