/*
 * Shows segment-length bars, remaining-node icons and the game-over message. It polls
 * RootManager's static instance every frame and listens to its static node-count and game-over
 * events.
 */
using System.Collections.Generic;
using Framework;
using Root;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class HUD : MonoBehaviour
    {
        [SerializeField] private Image m_MaxSegmentLengthImage;
        [SerializeField] private Image m_CurrSegmentLengthImage;
        [SerializeField] private List<GameObject> m_NodeIcons;
        [SerializeField] private GameObject m_GameOverScreen;
        [SerializeField] private TextMeshProUGUI m_GameOverMsg;
        
        /// <summary>
        /// Subscribing in Awake and unsubscribing in OnDestroy keeps the static events from holding
        /// a destroyed HUD.
        /// </summary>
        protected void Awake()
        {
            RootManager.onNodeAmountChanged += UpdateNodeAmount;
            RootManager.onGameOver += ActivateGameOverUI;
        }

        private void OnDestroy()
        {
            RootManager.onNodeAmountChanged -= UpdateNodeAmount;
            RootManager.onGameOver -= ActivateGameOverUI;
        }

        private void Start()
        {
            m_MaxSegmentLengthImage.fillAmount = RootManager.instance.segmentProgressVal;
            m_CurrSegmentLengthImage.fillAmount = 0f;
        }

        private void ActivateGameOverUI(int pctComplete)
        {
            // Unsubscribing here means a later game-over event does not show the screen again or
            // overwrite the message.
            RootManager.onGameOver -= ActivateGameOverUI;
            m_GameOverScreen.SetActive(true);
            m_GameOverMsg.text = $"Your forest has grown by {pctComplete}% <size=80%> press R to restart";
        }

        private void Update()
        {
            // The current-length bar is shown only while the root is moving and is cleared in
            // every other state.
            if (RootManager.instance.currentRootState != RootState.Moving)
            {
                m_CurrSegmentLengthImage.fillAmount = 0f;
                return;
            }
            
            m_MaxSegmentLengthImage.fillAmount = RootManager.instance.segmentProgressVal;
            // The bar shows how much length remains: with progress 0.8 and current length 0.3 it
            // fills to 0.5.
            m_CurrSegmentLengthImage.fillAmount =
                RootManager.instance.segmentProgressVal - RootManager.instance.currSegmentLengthVal;
        }

        private void UpdateNodeAmount(int amount)
        {
            // Activates the first amount icons and hides the rest; 2 with four icons shows icons 0
            // and 1, 0 hides them all, and any amount above the icon count shows all of them.
            for (int i = 0; i < m_NodeIcons.Count; i++)
            {
                if (i <= amount - 1)
                {
                    m_NodeIcons[i].SetActive(true);
                }
                else
                {
                    m_NodeIcons[i].SetActive(false);
                }
            }
        }
    }
}
