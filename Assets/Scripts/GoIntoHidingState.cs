/*
 * For a brat, sets inIdleLoop and hides it in its anchor object's hiding hole with a looping
 * "Hide" animation. It then rescans the navigation graph and raises the went-into-hiding event.
 * The brat stays hidden with no timer. end stops the animation, clears the idle flag and leaves
 * the hole.
 */
using UnityEngine;

public class GoIntoHidingState : SKState<CharacterBehaviour>
{
  private HidingHoleBehaviour m_hidingHole;

  public override void begin()
  {
    this.animation = "Hide";
    
    if (this._machine.context.GetComponent<BratBehaviour>() == null)
      this._machine.popState();

    this._machine.context.inIdleLoop = true;
    this.m_hidingHole = this._machine.context.GetComponent<BratBehaviour>().m_AnchorObject.GetComponent<HidingHoleBehaviour>();

    if (this.m_hidingHole == null)
      this._machine.popState();

    this._machine.context.DisplayFloatingText("FT_HIDE");
    this._machine.context.SetLoopAnimation(this.animation);
    this.m_hidingHole.Hide(this._machine.context.transform);
    BuildGraph.instance.DynamicScan();
    GameEventManager.TriggerCharWentIntoHiding(this._machine.context);
  }

  public override void update(float deltaTime)
  {
  }

  public override void end()
  {
    // Characters without a BratBehaviour skip all cleanup.
    if (this._machine.context.GetComponent<BratBehaviour>() == null)
      return;

    this._machine.context.StopLoopAnimation();
    this._machine.context.inIdleLoop = false;
    this.m_hidingHole.Leave();
  }
}
