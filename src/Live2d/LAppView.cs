/*
 * Maps a screen point onto the model's drawing plane and returns it in a canvas space where the
 * plane's corners sit at ±1. The camera is looked up once from the parent Live2dLayer and then
 * cached. An orthographic camera projects three plane corners to screen space and solves a 2D
 * system, while a perspective camera casts a ray and intersects it with the plane in world space.
 * Both paths produce plane coordinates (t, u) running 0..1 along the top and left edges and hand
 * them to ConvertPlaneToCanvasPosition.
 */
using UnityEngine;

namespace Lorderix.Live2d
{
    public class LAppView
    {
        private LAppModel _model;
        private Transform _transform;
        private Camera _camera;

        public LAppView(LAppModel model, Transform tr)
        {
            _model = model;
            _transform = tr;
        }

        /// <summary>
        /// The Unity bool check on _camera also treats a destroyed camera as missing, so a new
        /// lookup runs. If no Live2dLayer exists on the transform or a parent, GetComponentInParent
        /// gives null and reading compos.Camera throws.
        /// </summary>
        private Camera Camera
        {
            get
            {
                if (_camera)
                {
                    return _camera;
                }
                var compos = _transform.GetComponentInParent<Live2dLayer>();
                _camera = compos.Camera;
                return _camera;
            }
        }

        /// <summary>
        /// スクリーンポジションをキャンバス座標に変換
        /// </summary>
        /// <param name="screenPos"></param>
        /// <returns></returns>
        public Vector2 ConvertScreenToCanvasPosition(Vector3 screenPos)
        {
            // 3Dカメラと2Dカメラでプロジェクション行列の影響がないので分ける
            if (Camera.orthographic)
            {
                return ConvertScreenToCanvasPositionBy2DCamera(screenPos);
            }
            else
            {
                return ConvertScreenToCanvasPositionBy3DCamera(screenPos);
            }
        }

        /// <summary>
        /// The ray meets the plane where p1 + t*e1 + u*e2 = o + s*d, where t runs along the top
        /// edge and u along the left edge, so points inside the rectangle have both in 0..1.
        /// </summary>
        protected Vector2 ConvertScreenToCanvasPositionBy3DCamera(Vector3 screenPos)
        {
            Ray ray = Camera.ScreenPointToRay(screenPos);

            Vector3 origin, faceDirection1, faceDirection2;
            GetCanvasWorldPositions(out origin, out faceDirection1, out faceDirection2);

            //Live2dモデルの平面上での座標を算出
            //平面を定義している三点(p1,p2,p3)に対して
            // t,u が矩形内に収まっていれば三点から生成される矩形内に位置している
            var p1 = origin;
            var p2 = faceDirection1;
            var p3 = faceDirection2;
            var o = ray.origin;
            var d = ray.direction;
            var e1 = p2 - p1;
            var e2 = p3 - p1;
            var deltaPos = p1 - o;

            // Solves p1 + t*e1 + u*e2 = o + s*d for t and u. Triple products with d cancel s,
            // using all three components.
            var pVec = Vector3.Cross(d, e2);
            var qVec = Vector3.Cross(e1, deltaPos);

            var D = Vector3.Dot(e1, pVec);
            //D == 0ならapp上で描画する平面とrayが平行であるといえる。
            if (D == 0)
            {
                // Vector2.zero is returned directly rather than through
                // ConvertPlaneToCanvasPosition, so a parallel ray reads as the canvas centre.
                return Vector2.zero;
            }
            // t and u are not clamped, so a ray that misses the rectangle yields canvas values
            // beyond ±1.
            var t = -Vector3.Dot(deltaPos, pVec) / D;
            var u = Vector3.Dot(d, qVec) / D;

            return ConvertPlaneToCanvasPosition(new Vector2(t, u));
        }

        /// <summary>
        /// Solves screenPos = p1 + t*e1 + u*e2 using screen x and y only; the depth from
        /// WorldToScreenPoint is ignored.
        /// </summary>
        protected Vector2 ConvertScreenToCanvasPositionBy2DCamera(Vector3 screenPos)
        {
            Vector3 origin, faceDirection1, faceDirection2;
            GetCanvasWorldPositions(out origin, out faceDirection1, out faceDirection2);

            var p1 = Camera.WorldToScreenPoint(origin);
            var p2 = Camera.WorldToScreenPoint(faceDirection1);
            var p3 = Camera.WorldToScreenPoint(faceDirection2);
            var e1 = p2 - p1;
            var e2 = p3 - p1;
            var x = screenPos.x;
            var y = screenPos.y;
            var ax = e1.x;
            var ay = e1.y;
            var bx = e2.x;
            var by = e2.y;
            var ox = p1.x;
            var oy = p1.y;
            // Substituting t = (x - ox - u*bx)/ax into y = oy + t*ay + u*by gives u*D = deltaU.
            // Example: p1=(100,300), e1=(200,0), e2=(0,-200), screen (200,200) gives D=40000,
            // deltaU=20000, u=0.5, t=0.5, canvas (0,0).
            var D = bx * ay - by * ax;
            var deltaU = oy * ax - ox * ay - y * ax + x * ay;
            // ax is checked as well because t divides by it, so a plane whose top edge is vertical
            // on screen returns zero even when D is nonzero.
            if (D == 0 || ax == 0)
            {
                return Vector2.zero;
            }
            var u = deltaU / D;
            var t = (x - ox - u * bx) / ax;
            return ConvertPlaneToCanvasPosition(new Vector2(t, u));
        }

        /// <summary>
        /// The corners lie at y=0 in the transform's local XZ plane, centred on its origin and
        /// sized by the model bounds' x and z extents; leftTop is at (-x/2, +z/2).
        /// </summary>
        private void GetCanvasWorldPositions(out Vector3 leftTop, out Vector3 rightTop, out Vector3 leftBottom)
        {
            Bounds bounds = _model.GetBounds();
            Vector3 p1 = new Vector3(-bounds.size.x / 2, 0, bounds.size.z / 2);
            Vector3 p2 = new Vector3(bounds.size.x / 2, 0, bounds.size.z / 2);
            Vector3 p3 = new Vector3(-bounds.size.x / 2, 0, -bounds.size.z / 2);
            leftTop = _transform.TransformPoint(p1);
            rightTop = _transform.TransformPoint(p2);
            leftBottom = _transform.TransformPoint(p3);
        }

        /// <summary>
        /// 平面の(0,0)から(1,1)とした座標をcanvasの座標に変換する
        /// </summary>
        /// <param name="planePosition"></param>
        /// <returns></returns>
        private Vector2 ConvertPlaneToCanvasPosition(Vector2 planePosition)
        {
            // Example: (0,0) maps to (-1,1), (1,1) to (1,-1) and (0.5,0.5) to (0,0); y is flipped,
            // so canvas y grows upward while u grows from the top edge downward.
            return new Vector2(planePosition.x * 2 - 1, -planePosition.y * 2 + 1);
        }
    }
}
