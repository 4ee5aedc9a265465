/*
 * Destroys its own game object when enabled, unless the running platform passes a configured
 * include or exclude mask. The running platform is worked out once from Application.platform and
 * cached in static fields that all instances share. In the editor, _forceEditorPlatform overrides
 * the mask: Include keeps the object and Exclude removes it.
 */
using UnityEngine;
using System;

using Debug = UnityEngine.Debug;

namespace AntWar
{
    [AddComponentMenu("AntWar/Filter/By Platform")]
    public class FilterByPlatform : MonoBehaviour
    {
        /// <summary>
        /// Each value is one bit, so several platforms can be combined in _platforms; the obsolete
        /// entries keep their bits.
        /// </summary>
        [Flags]
        public enum Platform
        {
            Desktop                 = 1 << 0,
            Obsolete_WebPlayer      = 1 << 1,
            iOS                     = 1 << 2,
            Android                 = 1 << 3,
            Obsolete_WindowsPhone8  = 1 << 4
        }

        public enum FilterMethod
        {
            Include = 1 << 0,
            Exclude = 1 << 1
        }

        private static bool s_HasDetectedCurrentPlatform = false;
        private static Platform s_CurrentPlatform;

        [SerializeField]
        private bool _forceEditorPlatform;
        [SerializeField]
        private FilterMethod _filterMethod = FilterMethod.Include;
        [SerializeField, BitMask(typeof(Platform))]
        private Platform _platforms = (Platform)(-1);

        private static Platform CurrentPlatform 
        {
            get
            {
                if (!s_HasDetectedCurrentPlatform)
                {
                    s_HasDetectedCurrentPlatform = true;
                    
                    switch (Application.platform)
                    {
                        case RuntimePlatform.OSXDashboardPlayer:
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.OSXPlayer:
                        case RuntimePlatform.WindowsEditor:
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.LinuxPlayer:
                            s_CurrentPlatform = Platform.Desktop;
                            break;
                        
                        case RuntimePlatform.IPhonePlayer:
                            s_CurrentPlatform = Platform.iOS;
                            break;
                        
                        case RuntimePlatform.Android:
                            s_CurrentPlatform = Platform.Android;
                            break;
                        
                        // Any runtime not listed above is treated as Desktop.
                        default:
                            s_CurrentPlatform = Platform.Desktop;
                            break;
                    }
                }
                
                return s_CurrentPlatform;
            }
        }

        private void OnEnable()
        {
            // Stays true for a FilterMethod value that matches neither case.
            bool shouldKeep = true;
            switch (_filterMethod)
            {
                case FilterMethod.Include:
                    if (_forceEditorPlatform && Application.isEditor)
                    {
                        shouldKeep = true;
                    }
                    else
                    {
                        // CurrentPlatform is a single bit, so the object is kept when that bit is
                        // in the mask; e.g. mask iOS|Android (12) on Android (8) gives 8 and keeps
                        // it, while on Desktop (1) it gives 0 and destroys it.
                        shouldKeep = (_platforms & CurrentPlatform) == CurrentPlatform;
                    }
                    break;
                
                case FilterMethod.Exclude:
                    if (_forceEditorPlatform && Application.isEditor)
                    {
                        shouldKeep = false;
                    }
                    else
                    {
                        // Keeps the object only when the current platform's bit is absent from the
                        // mask.
                        shouldKeep = (_platforms & CurrentPlatform) == 0;
                    }
                    break;
            }

            if (!shouldKeep)
            {
                Destroy(gameObject);
            }
        }
    }
}
