/*
 * Interface for a guide step receiving GuideEvent values with string parameters.
 */
namespace Game
{
	public interface GuideStage
	{
		void OnEnter();
		bool OnStageEvent(GuideEvent evt, string param);
		void OnLeave();
	}
}
