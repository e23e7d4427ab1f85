/*
 * Turns an orb to face one symbol in a grid of symbols, and plays a goal's action queue when it
 * settles on that goal's symbol. Move wraps the column and clamps the row. Update eases the orb
 * toward the target rotation with a speed that accelerates and brakes, and once every goal flag is
 * true the puzzle completes.
 */
using System;
using System.Collections;
using UnityEngine;

public class SymbolOrb : Puzzle 
{
    [SerializeField]
    protected int m_countX;
    [SerializeField]
    protected int m_countY;
    [SerializeField]
    protected Vector2 m_lowLeft;
    [SerializeField]
    protected Vector2 m_symbolSize;
    
    [SerializeField]
    protected float m_baseTurnSpeed;
    [SerializeField]
    protected float m_turnAccel;

    [SerializeField]
    protected int m_currSymbolX;
    [SerializeField]
    protected int m_currSymbolY;

    [SerializeField]
    protected StateBool[] m_goalVars;
    [SerializeField]
    protected int[] m_goalX;
    [SerializeField]
    protected int[] m_goalY;
    [SerializeField]
    protected ActionQueue[] m_goalActionQueues;
    
    protected float m_turnSpeed;
    protected bool m_advancing;

    public void Move(int x, int y)
    {
        // Columns wrap around through Mathfx.Repeat, while rows stop at 0 and m_countY - 1.
        m_currSymbolX = Mathfx.Repeat(m_currSymbolX + x, m_countX);
        m_currSymbolY = Mathf.Clamp(m_currSymbolY + y, 0, m_countY - 1);
    }

    protected override void Start()
    {
        base.Start();
        transform.rotation = GetRotationForSymbol(m_currSymbolX, m_currSymbolY);
    }

    protected override void Update()
    {
        base.Update();
        Quaternion goalRotation = GetRotationForSymbol(m_currSymbolX, m_currSymbolY);
        float distance = Quaternion.Angle(transform.rotation, goalRotation);
        // Braking starts when the remaining angle is within v squared over 2a: speed 90 with accel
        // 45 brakes inside 90 degrees, and speed never drops below m_baseTurnSpeed.
        if (distance < BrakingDistance())
        {
            m_turnSpeed = Mathf.Max(m_turnSpeed - m_turnAccel * Time.deltaTime, m_baseTurnSpeed);
        }
        else
        {
            m_turnSpeed += m_turnAccel * Time.deltaTime;
        }
        transform.rotation = Quaternion.RotateTowards(transform.rotation, goalRotation, m_turnSpeed * Time.deltaTime);

        // While a goal's queue runs, no further goal is checked, and the 4 degree tolerance lets a
        // goal trigger before the turn fully settles.
        if (!m_advancing)
        {
            for (int i = 0; i < m_goalVars.Length; i++)
            {
                if (!m_goalVars[i].Value && m_currSymbolX == m_goalX[i] && m_currSymbolY == m_goalY[i] && distance <= 4f)
                {
                    StartCoroutine(GetGoal(i));
                }
            }
        }
    }

    protected Quaternion GetRotationForSymbol(int x, int y)
    {
        // The row sets the pitch, stepping down from m_lowLeft.y, and the column sets the yaw,
        // stepping up from m_lowLeft.x.
        return Quaternion.Euler(m_lowLeft.y - m_symbolSize.y * y, 0f, 0) * Quaternion.Euler(0f, m_lowLeft.x + m_symbolSize.x * x, 0f);
    }

    protected float BrakingDistance()
    {
        return m_turnSpeed * m_turnSpeed / (2 * m_turnAccel);
    }

    protected IEnumerator GetGoal(int goal)
    {
        m_advancing = true;
        yield return m_goalActionQueues[goal].StartActionQueue();
        m_advancing = false;

        CheckCompleted();
    }

    protected void CheckCompleted()
    {
        if (Array.TrueForAll(m_goalVars, x => x.Value))
        {
            StartCoroutine(OnCompleted());
        }
    }

    public override void Skip()
    {
        foreach (StateBool stateBool in m_goalVars)
        {
            stateBool.Value = true;
            
        }
        CheckCompleted();
    }
}
