/*
 * Moves this object each frame in a straight line toward a target GameObject in the XY plane while
 * spinning it about Z. It clears is_flying once the bullet reaches or passes the target. FlyTo
 * sets the target, speed and spin and must run before Update moves anything. Only the
 * three-argument overload sets is_flying to true; the longer overload also records damage, attack
 * part and hit-outcome flags.
 */
using UnityEngine;

namespace Game
{
    public class Bullete : MonoBehaviour
    {
        
        private GameObject m_targetObject;
        private float m_speed;
        private float m_rotateSpeed;
        private Vector2 m_vec2LastDistance;
        private int m_iAttackPart;
        private int m_iDamage;
        private bool m_bFatal;
        private bool m_bSmash;
        private bool m_bWound;
        private bool m_bDisabled;
        private bool m_bHit;
        private bool m_bCrit;
        private bool m_bBlock;
        private int m_iBlockDamage;

        public bool is_flying;

        public Bullete()
            : base()
        { }

        void Start()
        {
            
        }
    
        public void FlyTo(GameObject target, float speed, float rotateSpeedAngel, int iPart, int iDamage, bool bHit, bool bFatal, bool bSmash, bool bWound, bool bDiabled, bool bBlock, int iBlockDamage, bool bCrit)
        {
            m_rotateSpeed = rotateSpeedAngel;
            m_speed = speed;
            m_targetObject = target;
            // With a zero vector, the first overshoot test in Update gets a dot product of 0, not
            // a negative one, so the first frame never counts as having passed the target.
            m_vec2LastDistance = Vector2.zero;
            m_iAttackPart = iPart;
            m_iDamage = iDamage;
            m_bFatal = bFatal;
            m_bSmash = bSmash;
            m_bWound = bWound;
            m_bDisabled = bDiabled;
            m_bHit = bHit;
            m_bBlock = bBlock;
            m_iBlockDamage = iBlockDamage;
            m_bCrit = bCrit;
        }
        
        public void FlyTo(GameObject target, float speed, float rotateSpeedAngel)
        {
            m_rotateSpeed = rotateSpeedAngel;
            m_speed = speed;
            m_targetObject = target;
            m_vec2LastDistance = Vector2.zero;

            is_flying = true;
        }
        
        void Update()
        {
            // Movement depends only on a target being set, not on is_flying.
            if (m_targetObject != null)
            {
                Vector2 vec2CurrentPos;
                vec2CurrentPos = transform.position;

                Vector2 vec2EndPos = vec2CurrentPos;
                vec2EndPos = m_targetObject.transform.position;

                Vector2 vec2Distance = vec2EndPos - vec2CurrentPos;

                // A negative dot product with last frame's direction means the target now lies
                // behind the bullet. The bullet then stops where it is, because the position is
                // not changed on that frame.
                if (vec2Distance.magnitude <= 0.01 || Vector2.Dot(vec2Distance, m_vec2LastDistance) < 0.0f)
                {
                    is_flying = false;
                    return;
                }

                vec2Distance.Normalize();
                m_vec2LastDistance = vec2Distance;
                // The step is speed times deltaTime, so speed 5 at 0.02 s moves 0.1 units.
                vec2Distance *= m_speed;

                vec2CurrentPos.x += vec2Distance.x * Time.deltaTime;
                vec2CurrentPos.y += vec2Distance.y * Time.deltaTime;

                transform.position = vec2CurrentPos;

                // m_rotateSpeed is in degrees per second about Z.
                float fCurRotate = m_rotateSpeed * Time.deltaTime;
                transform.Rotate(new Vector3(0, 0, fCurRotate));
            }
        }
    }
}
