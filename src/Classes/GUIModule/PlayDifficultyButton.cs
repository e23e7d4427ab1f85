/*
 * Overrides the play button's start so that an empty saved location goes through difficulty
 * selection first. StartGame chooses by the saved location and the extra-content flags between
 * difficulty mode, the upsell scene, the bonus start scene, and the saved location, or the
 * "unavailableContent" mode when content is locked.
 */
using UnityEngine;

public class PlayDifficultyButton : PlayButton
{
		[SerializeField] private OptionChecker m_contentUnLockOption;
		[SerializeField] private StateBool m_contentLockBool;

		[SerializeField] protected string m_extraContentStartScene;
		[SerializeField] protected StateBool m_extraContentStartedVar;
		[SerializeField] protected StateBool m_normalContentCompleteVar;
		[SerializeField] protected OptionBool m_extraContentVisibleOption;
		[SerializeField] protected OptionBool m_extraContentUnlockedOption;

		protected override void StartGame()
		{
				string startScene = m_profileLocationVar.Value;
				// An empty saved location leads to difficulty selection, passing m_startScene
				// along through the static DifficultyScreen.StartScene.
				if (startScene == string.Empty)
				{
						DifficultyScreen.StartScene = m_startScene;
						SystemGUI.SetStateStack("difficulty");
				}
                else if(m_extraContentVisibleOption.Value && !m_extraContentUnlockedOption.Value && m_normalContentCompleteVar.Value)
                {
                    SystemGUI.SetStateStack();
                    UpsellScreen.Configure(m_extraContentStartScene, Node.CurrentNode.NodeName, new OptionBool[]{ m_extraContentUnlockedOption });
                    SceneLoader.LoadSceneThroughWhite(UpsellScreen.SceneName);
                }
                else if(m_extraContentVisibleOption.Value && m_extraContentUnlockedOption.Value && m_normalContentCompleteVar.Value && !m_extraContentStartedVar.Value)
                {
                    SystemGUI.SetStateStack();
                    SceneLoader.LoadSceneThroughBlack(m_extraContentStartScene);
                }                    
				else
				{
						SystemGUI.SetStateStack();
						// Both lock references are optional, and if either is unassigned the saved
						// scene loads. The unavailable mode is entered only when the unlock check
						// fails and the lock flag is true.
						if (m_contentUnLockOption != null && m_contentLockBool != null && !m_contentUnLockOption.Check() && m_contentLockBool.Value)
						{
								SystemGUI.SetStateStack("unavailableContent");
						}
						else
						{
								SceneLoader.LoadSceneThroughBlack(startScene);
						}
				}
		}
}
