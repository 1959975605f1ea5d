/*
 * Base class that turns a decoded server reply into typed common fields and then lets each
 * subclass parse its own payload. Initialize reads the status, message, controller, maintenance
 * and asset-bundle fields. It copies any user, credit and max ST values into the shared
 * UserService singleton, and calls AfterInitialize only when the status is OK. IsSuccess and
 * MustInitializeAssetBundle are derived from those stored values, so they mean something only
 * after Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;


namespace Lorderix.API
{
    public abstract class ServerResponse
    {
        static class ValueKey
        {
            public static readonly string AppStatusCode = "app_status_code";
            public static readonly string AppMessage = "app_message";
            public static readonly string AppControllerName = "app_controller_name";
            public static readonly string AppControllerParams = "app_controller_params";
            public static readonly string Maintenance = "maintenance";
            public static readonly string User = "user";
            public static readonly string UserCredit = "user_credit";
            public static readonly string UserMaxSt = "user_max_st";
            public static readonly string MinAssetBundleVersion = "min_asset_bundle_version";
        }

        public ServerResponse()
        {
        }

        public AppStatus.Code AppStatusCode {
            get; private set;
        }

        public HttpStatusCode HttpStatusCode {
            get; private set;
        }

        public String AppMessage {
            get; private set;
        }

        public String AppControllerName {
            get; private set;
        }

        public AdminMaintenance Maintenance {
            get; private set;
        }

        public Dictionary<String, object> AppControllerParams {
            get; private set;
        }

        public long MinAssetBundleVersion {
            get; private set;
        }

        /// <summary>
        /// True only for AppStatus.Code.OK, so a null payload, which sets UnknownError, always
        /// reads as failure.
        /// </summary>
        public bool IsSuccess {
            get { return this.AppStatusCode == AppStatus.Code.OK; }
        }

        public void Initialize( object data, HttpStatusCode? httpStatusCode )
        {
            // A null payload skips all parsing and leaves every other field at its default; a
            // non-null payload that is not a Dictionary<string, object> throws
            // InvalidCastException at the first cast.
            if ( data == null ) {
                this.AppStatusCode = AppStatus.Code.UnknownError;
            } else {
                this.SetCommonInfos( ( Dictionary<string, object> )data );
                // User data is stored before the status check, so the shared UserService is
                // updated even by a response whose app status is an error.
                this.SetUserInfo( ( Dictionary<string, object> )data );
                
                // 共通エラーがないならばそのまま走る
                if ( this.AppStatusCode == AppStatus.Code.OK ) {
                    this.AfterInitialize( ( Dictionary<string, object> )data );
                }
            }

            // A missing HTTP status is recorded as InternalServerError, and this line runs on both
            // branches.
            this.HttpStatusCode = ( httpStatusCode != null ) ? ( HttpStatusCode )httpStatusCode : HttpStatusCode.InternalServerError;
        }

        protected abstract void AfterInitialize( Dictionary<string, object> data );

        /// <summary>
        /// Thin wrappers that let subclasses call Entity.ConvertTo and ConvertToList without naming
        /// Entity.
        /// </summary>
        protected static T ConvertTo<T>( object obj ) where T : Entity, new()
        {
            return Entity.ConvertTo<T>( obj );
        }

        protected static List<T> ConvertToList<T>( object list ) where T : Entity, new()
        {
            return Entity.ConvertToList<T>( list );
        }

        private void SetCommonInfos( Dictionary<string, object> dictionary )
        {
            this.AppStatusCode = ( AppStatus.Code )dictionary.GetValue<int>( ServerResponse.ValueKey.AppStatusCode );

            // app_message は含まれないことがある
            if ( dictionary.ContainsKey( ServerResponse.ValueKey.AppMessage ) ) {
                this.AppMessage = dictionary.GetValue<string>( ServerResponse.ValueKey.AppMessage );
            }

            // app_controller_name は含まれないことがある
            if ( dictionary.ContainsKey( ServerResponse.ValueKey.AppControllerName ) ) {
                this.AppControllerName = dictionary.GetValue<string>( ServerResponse.ValueKey.AppControllerName );
                // Controller params are read only together with app_controller_name, so a reply
                // that has params but no name leaves AppControllerParams null.
                this.AppControllerParams = dictionary.GetValue<Dictionary<string, object>>( ServerResponse.ValueKey.AppControllerParams );
            }

            if ( dictionary.ContainsKey( ServerResponse.ValueKey.Maintenance ) ) {
                this.Maintenance = Entity.ConvertTo<AdminMaintenance>( dictionary.GetValue( ServerResponse.ValueKey.Maintenance ) );
            }

            this.MinAssetBundleVersion = dictionary.GetValue<long>( ServerResponse.ValueKey.MinAssetBundleVersion );
        }

        private void SetUserInfo( Dictionary<string, object> dictionary )
        {
            // user が含まれないレスポンスもある
            if ( !dictionary.ContainsKey( ServerResponse.ValueKey.User ) ) {
                return;
            }

            // ユーザーはUserServiceに保存する
            var user = Entity.ConvertTo< User >( dictionary.GetValue( ServerResponse.ValueKey.User ) );
            // A user entry that converts to null leaves the stored user untouched, but credit and
            // max ST below are still applied.
            if ( user != null ) {
                GameKit.SingletonInstance< UserService >.SharedInstance.User = user;
            }

            // クレジット数はUserServiceに保存する
            if ( dictionary.ContainsKey( ServerResponse.ValueKey.UserCredit ) ) {
                GameKit.SingletonInstance< UserService >.SharedInstance.Credit = dictionary.GetValue<int>( ServerResponse.ValueKey.UserCredit );
            }

            // 最大STはUserServiceに保存する
            if ( dictionary.ContainsKey( ServerResponse.ValueKey.UserMaxSt ) ) {
                GameKit.SingletonInstance< UserService >.SharedInstance.MaxSt = dictionary.GetValue< int >( ServerResponse.ValueKey.UserMaxSt );
            }
        }

        public bool MustInitializeAssetBundle
        {
            get {
                // Compares the server's minimum with the locally known version, e.g. a minimum of
                // 12 against a local 10 gives true; when the local version is null the result is
                // always false.
                return ( ServerConsts.AssetBundleVersion != null && this.MinAssetBundleVersion > ( long )ServerConsts.AssetBundleVersion );
            }
        }
    }
}
