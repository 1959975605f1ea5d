// Stand-in for the Live2D (Cubism 2) framework, namespace live2d.framework: base model, motion manager, expression, pose, physics.
using live2d;

namespace live2d.framework
{
    /// <summary>Plays one motion at a time; a higher or equal priority replaces the current one.</summary>
    public class L2DMotionManager
    {
        AMotion _motion;
        int _priority;
        long _startMSec;

        public int startMotionPrio(AMotion motion, int priority)
        {
            if (!isFinished() && priority < _priority)
            {
                return -1;
            }
            _motion = motion;
            _priority = priority;
            _startMSec = UtSystem.getUserTimeMSec();
            return 0;
        }

        public bool isFinished()
        {
            if (_motion == null)
            {
                return true;
            }
            int duration = _motion.getDurationMSec();
            return duration >= 0 && UtSystem.getUserTimeMSec() - _startMSec >= duration;
        }

        public void stopAllMotions()
        {
            _motion = null;
        }

        /// <summary>Returns whether a motion is playing; parameters are not animated here.</summary>
        public bool updateParam(ALive2DModel model)
        {
            return !isFinished();
        }
    }

    /// <summary>An expression (.exp.json); the text is kept. It lasts until replaced.</summary>
    public class L2DExpressionMotion : AMotion
    {
        public string Json { get; private set; }

        public static L2DExpressionMotion loadJson(string json)
        {
            return new L2DExpressionMotion { Json = json };
        }
    }

    public class L2DPose
    {
        public string Json { get; private set; }

        public static L2DPose load(string json)
        {
            return new L2DPose { Json = json };
        }

        public void updateParam(ALive2DModel model)
        {
        }
    }

    public class L2DPhysics
    {
        public string Json { get; private set; }

        public static L2DPhysics load(string json)
        {
            return new L2DPhysics { Json = json };
        }

        public void updateParam(ALive2DModel model)
        {
        }
    }

    /// <summary>The base the project's LAppModel derives from: the model, its managers and the drag point.</summary>
    public class L2DBaseModel
    {
        protected ALive2DModel live2DModel;
        protected L2DMotionManager mainMotionManager = new L2DMotionManager();
        protected L2DMotionManager expressionManager = new L2DMotionManager();
        protected L2DPhysics physics;
        protected L2DPose pose;
        protected bool initialized;
        protected float dragX;
        protected float dragY;

        public bool isInitialized()
        {
            return initialized;
        }

        public void setInitialized(bool v)
        {
            initialized = v;
        }

        /// <summary>The point the model looks toward, -1..1 on each axis.</summary>
        public void setDrag(float x, float y)
        {
            dragX = x;
            dragY = y;
        }

        protected void loadModelData(byte[] buf)
        {
            live2DModel = Live2DModelUnity.loadModel(buf);
        }
    }
}
