/*
 * Reads the ApplicationMgr singleton in Awake to log its type name, then destroys this loader's
 * own GameObject in Start.
 */
using UnityEngine;
using Qarth;

using DG.Tweening;

namespace SydaTia.Game
{
    public class AppLoader : MonoBehaviour
    {
        void Awake()
        {
            Log.i("Init[{0}]",TMonoSingleton<ApplicationMgr>.S.GetType().Name);
        }
        void Start()
        {
            Destroy(gameObject);
        }
    }
}
