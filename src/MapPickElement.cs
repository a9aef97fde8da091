/*
 * Map marker for one race mode. Its sprite starts transparent, and Appear and Disappear play the
 * marker and description animations. A click stores the race mode on Race and opens the mission
 * selection window. Subclasses override the virtual members.
 */
using UnityEngine;


public class MapPickElement : MonoBehaviour
{    
	public PickRaceMode pickRaceMode;
	public float timeToDisappear;
    public UISprite meSprite;
    public UITexture IconTexture;
    public UIWidget ContainerWidget;
    public UILabel TitleLabel;
    public UILabel DescriptionLabel;
    public MissionDifficultyLine DifficultyLine;
    [HideInInspector]
	public Transform point;
	
	public virtual void Start()
	{
		meSprite.alpha = 0;
	}
	
	public virtual void Appear(bool animate = true, float fill = 1f)
	{
        if (animate)
        {
            meSprite.animation.Play("pickUp");
            ContainerWidget.animation.Play("pickDescDown");
        }
        else
        {
            // Without animation, each clip is started and jumped to its end so the marker shows in
            // place at once. The description clip stops 0.05 s short of its end.
            meSprite.animation.Play("pickUp");
            AnimationState meState = meSprite.animation["pickUp"];
            meState.time = meState.length;

            ContainerWidget.animation.Play("pickDescDown");
            AnimationState descState = ContainerWidget.animation["pickDescDown"];
            descState.time = descState.length - 0.05f;
        }
	}
	
	public virtual void Disappear()
	{
        meSprite.animation.Play("pickDown");
        ContainerWidget.animation.Play("pickDescUp");
	}
	
	/// <summary>
	/// Removes this marker's point from PickGenerator.used.
	/// </summary>
	public void deReregisterPoint()
	{
		PickGenerator.used.Remove(point);
	}
	
	public virtual void Update () {
	}
	
	public virtual void OnClick()
	{
		Race.pickRaceMode = pickRaceMode;
        ObreDor.Windows.Show(ObreDor.WindowType.SelectMissionWindow);
	}
	
}
