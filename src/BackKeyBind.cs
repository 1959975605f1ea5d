/*
 * Registers back-key targets in a shared static set that BackKeyService reads; each subclass
 * decides whether it is currently usable and what running it does. BackKeyBindAction raises a
 * serializable UnityEvent while its object is active in the hierarchy, and BackKeyBindButton
 * invokes its Button's click while the button is active and interactable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lorderix
{
    /// <summary>
    /// 戻るキー（Androidの戻るボタンなど）で動作して欲しい要素に付けるコンポーネント
    /// <br/>
    /// BackKeyServiceによって、表示されているUI（複数の場合は一番上に表示されている[※]、かつButtonの
    /// 場合はインタラクティブ）がクリックされる
    /// <br/>
    /// 表示 = contentsCanvas以下にあり、かつrootCanvasもしくはカメラが設定されているcanvasの上で表示している
    /// <br/>
    /// [※]一番上＝Cardのインスタンスを探すとして、root canvasのhierarchy順。最右がいちばん上。
    /// cavnasの描画物が他方より下に見えるときは、Canvasの描画順は
    /// worldspace &lt; screenspace(camera) &lt; 　screenspace(overlay)
    /// となっている
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class BackKeyBind : MonoBehaviour, IBackKeyBind
    {
        
        /// <summary>
        /// Membership follows the object's lifetime: it is added in Awake and removed in OnDestroy.
        /// Awake runs only once the object is first activated, so a bind that has never been active
        /// is not in the set.
        /// </summary>
        private static readonly HashSet<BackKeyBind> instances = new HashSet<BackKeyBind>();
        public static HashSet<BackKeyBind> Instances => instances;

        private void Awake()
        {
            instances.Add(this);
        }

        private void OnDestroy()
        {
            instances.Remove(this);
        }
        
        public abstract bool IsActive();
        public abstract void Execute();

        /// <summary>
        /// The explicit implementation hands the interface the component's transform, which the
        /// service uses as its key into hierarchy order.
        /// </summary>
        Transform IBackKeyBind.transform => transform;
        
    }

    /// <summary>
    /// FavoriteViesPageView.csみたいな、CurrentPageが変わったときに[戻る]アクションを切りかなければ
    /// ならない場面で使う
    /// </summary>
    public sealed class BackKeyBindAction : BackKeyBind
    {
        public OnBack onBack = new OnBack();

        public override bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }

        public override void Execute()
        {
            onBack.Invoke();
        }
        
        [Serializable]
        public class OnBack : UnityEvent {}
    }
    
    [RequireComponent(typeof(Button))]
    public sealed class BackKeyBindButton : BackKeyBind
    {
        private Button Button => _button ?? (_button = GetComponent<Button>());
        private Button _button;

        public override bool IsActive()
        {
            return Button.IsActive() && Button.IsInteractable();
        }

        public override void Execute()
        {
            Button.onClick.Invoke();
        }
    }
}
