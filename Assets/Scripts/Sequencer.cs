/*
 * Queues sequences, each holding actors to freeze plus a character name and state name that end
 * it. The front sequence runs: the level freezes its actors, and gestures are locked on the
 * sequencer's object. Every character state change is checked against the queue. A match on the
 * front entry unfreezes actors and starts the next sequence, or, with the queue empty, returns to
 * idle and unlocks gestures. A finished text box also starts a queued sequence while idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

struct Sequence
{
    public GameObject[] SequenceActors;
    public string CharacterOwner;
    public string EndState;

    public Sequence(string CharacterOwner, string endTriggerState, GameObject[] actors)
    {
        // Both names are lowercased here so that matching in TryTostopSequence ignores case.
        this.CharacterOwner = CharacterOwner.ToLower();
        this.EndState = endTriggerState.ToLower();
        this.SequenceActors = actors;
    }

}

public sealed class Sequencer : MonoBehaviour {

    public SequencerState State;

    public enum SequencerState {idle, executing}

    private List<Sequence> m_sequenceQueue = new List<Sequence>();

    void OnEnable()
    {
        GameEventManager.CharStateChangeEvent += HandleCharStateChange;
        GameEventManager.TextBoxDoneEvent += HandleOnTextBoxDone;
    }

    void OnDisable()
    {
        GameEventManager.CharStateChangeEvent -= HandleCharStateChange;
        GameEventManager.TextBoxDoneEvent -= HandleOnTextBoxDone;
    }

    public void StartSequence(string EndTriggerCharacter, string EndTriggerState, GameObject[] SequenceActors)
    {
        Sequence queueEntry = new Sequence(EndTriggerCharacter, EndTriggerState, SequenceActors);

        m_sequenceQueue.Add(queueEntry);

        // While a sequence is executing, the new one waits in the queue until the running one
        // ends.
        if (State == SequencerState.idle)
            StepToNextSequence();
    }

    /// <summary>
    /// If the sequencer has a sequence queued because a sequence was running, 
    /// then when the current sequence gets cancled because the sequence ends, then we can start the next sequence
    /// </summary>
    void HandleOnTextBoxDone()
    {
        if (State == SequencerState.idle && m_sequenceQueue.Count > 0)
            StepToNextSequence();
    }

    public string getCurrentFinishingState()
    {
        if (m_sequenceQueue.Count > 0)
            return m_sequenceQueue[0].EndState.ToLower();
        else
            return null;
    }
    
    // called when external event change current sequences trigger
    public void TryTostopSequence( string StoppingCharacter, string stoppingState )
    {
        if (State == SequencerState.idle)
            return;

        bool shouldSwitchSequence = false;        
        for(int idx = 0; idx < m_sequenceQueue.Count; ++idx)
        {
            bool correctCharacter = m_sequenceQueue[idx].CharacterOwner == StoppingCharacter.ToLower();
            bool correctState = m_sequenceQueue[idx].EndState == stoppingState.ToLower();
            
            if (correctCharacter && correctState && idx == 0)
            {
                // Decrementing idx keeps the loop on the entry that shifted into this slot, e.g.
                // [hero/idle, dog/walk, hero/idle] with hero reporting Idle removes both hero
                // entries and leaves [dog/walk], which then starts.
                m_sequenceQueue.RemoveAt(idx--);
                shouldSwitchSequence = true;                
            }
            else if(correctCharacter && correctState && idx != 0)
            {
                m_sequenceQueue.RemoveAt(idx--);
            }
        }
        
        if(shouldSwitchSequence)
        {
            // Set to idle before StepToNextSequence, which sets executing again if any entry is
            // left.
            State = SequencerState.idle;
            // The level unfreezes all actors here, not only those of the finished sequence.
            GameManager.instance.level.UnFreezeActors();
            StepToNextSequence();
        }
    }

    public void UnfreezeRelevantActors()
    {
        if(State == SequencerState.executing)
        {
            if(m_sequenceQueue.Count > 0 )
            {
                for (int idx = 0; idx < m_sequenceQueue[0].SequenceActors.Length; ++idx)
                {
                    GameObject go = m_sequenceQueue[0].SequenceActors[idx];

                    if ( go == null)
                    {
                        continue;
                    }
                    else
                    {
                        // An object without CharacterBehaviour is taken to carry ItemBehaviour;
                        // characters also have their Seeker unfrozen.
                        if (go.GetComponent<CharacterBehaviour>() == null)
                        {
                            (go.GetComponent<ItemBehaviour>()).FROZEN = false;
                        }
                        else
                        {
                            (go.GetComponent<CharacterBehaviour>()).FROZEN = false;
                            (go.GetComponent<Seeker>()).FROZEN = false;
                        }
                    }
                }
            }            
        }
    }

    private void StepToNextSequence()
    {
        if(m_sequenceQueue.Count <= 0)
        {
            State = SequencerState.idle;
            GameManager.instance.level.unlockGestures(this.gameObject);
            return;
        }

        // Only the front sequence's actors are frozen; later entries are frozen when they reach
        // the front.
        GameManager.instance.level.FreezeActors(m_sequenceQueue[0].SequenceActors);
        State = SequencerState.executing;
        GameManager.instance.level.lockGestures(this.gameObject, true);

    }

    private void HandleCharStateChange(CharacterBehaviour machinechanging)
    {
        // The character's object name and its GetState string are the keys matched against each
        // entry.
        TryTostopSequence(machinechanging.name, machinechanging.GetState());
    }

}
