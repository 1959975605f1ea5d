/*
 * Shows one asset at a time on a UI graphic, with subclasses doing the actual load and unload.
 * Setting RequestedAsset records the wanted asset and starts LoadAsync, and the completion
 * callback moves it into ImageAsset and clears the request. Disabling unloads the graphic and
 * moves the shown asset back into the request slot, so the next OnEnable loads it again. The first
 * setter call or OnEnable runs Unload once to clear whatever the graphic held.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using GameKit;

namespace Lorderix
{
    [DisallowMultipleComponent, RequireComponent(typeof(LayoutElement), typeof(RectTransform))]
    public abstract class AsyncImageLoader : MonoBehaviour
    {
        public abstract Canvas Canvas { get; }
        public Asset ImageAsset{ get; private set; }
        /// <summary>
        /// Three cases: null clears everything and unloads; the asset already shown only cancels a
        /// pending load; any other asset that differs from the pending one unloads, cancels and
        /// starts a fresh load. Setting the pending asset again does nothing.
        /// </summary>
        public Asset RequestedAsset
        {
            get { return this._requestedAsset; }
            set
            {
                this.TryInitialize();
                if (value == null)
                {
                    this._requestedAsset = null;
                    this.ImageAsset = null;
                    if (this._loadingTask != null)
                    {
                        this._loadingTask.Stop();
                        this._loadingTask = null;
                    }
                    this.Unload();
                }
                else if (this.ImageAsset == value)
                {
                    this._requestedAsset = null;
                    if (this._loadingTask != null)
                    {
                        this._loadingTask.Stop();
                        this._loadingTask = null;
                    }
                }
                else if (this._requestedAsset != value)
                {
                    this.Unload();
                    this.ImageAsset = null;
                    this._requestedAsset = value;
                    if (this._loadingTask != null)
                    {
                        this._loadingTask.Stop();
                        this._loadingTask = null;
                    }
                    // With the shown subclasses, a cache hit runs this callback inside LoadAsync,
                    // which then returns null, so _loadingTask ends up null either way.
                    this._loadingTask = this.LoadAsync(delegate
                    {
                        this._loadingTask = null;
                        this.ImageAsset = this._requestedAsset;
                        this._requestedAsset = null;
                    });
                }
            }
        }

        private Asset _requestedAsset;
        private AsyncTask _loadingTask;
        private bool _initialized;

        protected abstract AsyncTask LoadAsync(Action completion);
        protected abstract void Unload();

        void TryInitialize()
        {
            if (!this._initialized)
            {
                this._initialized = true;
                this.Unload();
            }
        }

        void OnEnable()
        {
            this.TryInitialize();
            if (this._requestedAsset != null && this._loadingTask == null)
            {
                this._loadingTask = this.LoadAsync(delegate
                {
                    this._loadingTask = null;
                    this.ImageAsset = this._requestedAsset;
                    this._requestedAsset = null;
                });
            }
        }

        void OnDisable()
        {
            this.Unload();
            if (this._requestedAsset == null)
            {
                // A pending request is kept; otherwise the shown asset becomes the request, so
                // re-enabling loads it again.
                this._requestedAsset = this.ImageAsset;
            }
            this.ImageAsset = null;
            if (this._loadingTask != null)
            {
                this._loadingTask.Stop();
                this._loadingTask = null;
            }
        }
    }
}
