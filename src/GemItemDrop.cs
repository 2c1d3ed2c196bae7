public class GemItemDrop : ItemDrop {
    public GemItemDrop() {
    }
    protected override void RpcLoot(UnityEngine.Vector3 pos, int playerId) {
        if (playerId == -1 || GameController.instance.player.NetID == playerId) {
            GameController.instance.goods.AddGem(quantity);
            GameController.instance.sound.PlaySfx(Sfx.gem);
            DG.Tweening.ShortcutExtensions43.DOFade(sprite, 0.5f, 0.5f);
            if (playerId == -1) {
                DG.Tweening.TweenSettingsExtensions.OnComplete<DG.Tweening.Tweener>(DG.Tweening.ShortcutExtensions.DOMove(myTransform, pos, 0.25f, false), new DG.Tweening.TweenCallback(Remove));
            } else {
                DG.Tweening.TweenSettingsExtensions.OnComplete<DG.Tweening.Tweener>(DG.Tweening.ShortcutExtensions.DOMove(myTransform, pos, 0.25f, false), new DG.Tweening.TweenCallback(DoNetworkRemove));
            }
        } else {
            DG.Tweening.ShortcutExtensions43.DOFade(sprite, 0f, 0.5f);
            DG.Tweening.ShortcutExtensions.DOMove(myTransform, pos, 0.25f, false);
        }
    }
}
