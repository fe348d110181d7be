/*
 * On entering, the whale is placed at the camera's center x and y -4, then tweened with DOTween
 * over 2 s to 0.4 below the water height. The "EmergeFinished" trigger is set after 3 s, one
 * second after the rise ends.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyBossKillerWhaleEmerge : StateMachineBehaviour
{
    private EnemyBossKillerWhale _whale;
    private float _elapsed;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _whale = animator.GetComponent<EnemyBossKillerWhale>();

        float cameraX = GameCamera.instance.GetCenter().x;
        float waterHeight = Water2D.GetWater2D().waterHeight + EnemyBossKillerWhale.emergeWaterOffset;
        Vector2 from = new Vector2(cameraX, EnemyBossKillerWhale.inmmerseOffset);
        Vector2 to = new Vector2(cameraX, waterHeight);
        _whale.transform.position = from;
        _whale.transform.DOMove(to, 2.0f);

        _elapsed = 0.0f;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _elapsed += Time.deltaTime;
        if (_elapsed >= 3.0f)
        {
            animator.SetTrigger("EmergeFinished");
        }
    }
}
