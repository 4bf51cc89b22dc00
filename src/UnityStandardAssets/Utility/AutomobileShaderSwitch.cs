/*
 * Holds an inspector-editable list of original and replacement shader pairs. OnEnable is empty, so
 * the list is stored but not applied.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class AutoMobileShaderSwitch : MonoBehaviour
    {
        [SerializeField]
        private ReplacementList m_ReplacementList;

        private void OnEnable()
        {
        }

        [System.Serializable]
        public class ReplacementDefinition
        {
            public Shader original;
            public Shader replacement;
        }

        [System.Serializable]
        public class ReplacementList
        {
            /// <summary>
            /// The array starts empty rather than null, so code reading items can loop over it
            /// without a null check.
            /// </summary>
            public ReplacementDefinition[]
                items = new ReplacementDefinition[0];
        }
    }
}
