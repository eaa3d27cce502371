/*
 * Acts as a global publish and subscribe hub. Gameplay scripts attach handlers to the static
 * events with += and remove them with -=, and publishers raise them through the matching Trigger
 * methods, which run every current handler synchronously before returning. The events are grouped
 * by delegate shape: no-argument flow notices, notices about a CharacterBehaviour, notices
 * carrying a GameObject plus a HUD skull type, one carrying a GhostSkullParticle, and notices
 * about an ItemBehaviour. Nothing is queued or replayed, so a handler hears only triggers raised
 * after it subscribed, and because all state is static, subscriptions outlive any single scene
 * until they are removed.
 */
using UnityEngine;

/// <summary>
/// Static, so the whole process shares one invocation list per event and any script can reach it
/// without a reference. Each static event keeps a reference to every subscribed delegate and so to
/// its target object. A MonoBehaviour that subscribes should therefore unsubscribe when it is
/// disabled or destroyed. Otherwise its handler stays in the list and keeps being called after the
/// object is gone, where touching its Unity members throws.
/// </summary>
public static class GameEventManager {

    /// <summary>
    /// Shape for notices that carry no data. Subscribers learn only that the moment happened, so
    /// any context has to be read from other state at the time the handler runs.
    /// </summary>
    public delegate void GameEvent();
    /// <summary>
    /// Shape for notices about one character. The triggers pass the argument through unchanged and
    /// unchecked, so a null character reaches every handler as null.
    /// </summary>
    public delegate void CharacterEvent(CharacterBehaviour character);
    /// <summary>
    /// Carries the actor as a plain GameObject rather than a CharacterBehaviour, so a handler that
    /// needs a component has to look it up itself. It also carries the HUD skull type value given
    /// by the publisher.
    /// </summary>
    public delegate void ActorSanityEvent(GameObject character, HUDBehaviour.HUDSkullType skulltype);
    /// <summary>
    /// Used by a single event, GhostSkullParticleFinished, so that its handlers receive the
    /// particle that finished.
    /// </summary>
    public delegate void HUDParticleEvent(GhostSkullParticle particle);
    /// <summary>
    /// Shape for notices about one item. The item is handed to handlers exactly as the publisher
    /// passed it.
    /// </summary>
    public delegate void ItemEvent(ItemBehaviour item);

    /// <summary>
    /// Raised by TriggerGameSceneOpened. A handler subscribed while one scene was loaded still runs
    /// when a later scene opens, unless it was removed with -=.
    /// </summary>
    public static event GameEvent GameSceneOpened;
    public static event GameEvent GameCutsceneOpened;
    /// <summary>
    /// Pause and unpause are separate events, and nothing here records whether the game is
    /// currently paused. A subscriber that tracks the paused state must subscribe to both and pair
    /// them itself.
    /// </summary>
    public static event GameEvent GamePauseEvent;
    public static event GameEvent GameUnPauseEvent;
    public static event GameEvent VictoryScreenOpenedEvent;
    public static event GameEvent MainMenuOpenedEvent;
    public static event GameEvent CameraFinishedMovementEvent;
    /// <summary>
    /// Carries no data. If scare animations overlap, handlers cannot tell from this event alone
    /// which one finished.
    /// </summary>
    public static event GameEvent HUDScareAnimationFinishedEvent;
    public static event GameEvent TextBoxDoneEvent;
    /// <summary>
    /// Leveling and deleveling are separate events and neither passes a level. A handler counting
    /// calls would see leveled twice then deleveled once as a net change of one.
    /// </summary>
    public static event GameEvent GhostLeveledEvent;
    public static event GameEvent GhostDeleveledEvent;
    /// <summary>
    /// The ghost's skull gains and losses are raised separately from the butler's pair below. A
    /// handler interested in both sides has to subscribe to all four events.
    /// </summary>
    public static event GameEvent GhostLostSkull;
    public static event GameEvent GhostGainedSkull;
    public static event GameEvent ButlerGainedSkull;
    public static event GameEvent ButlerLostSkull;
    /// <summary>
    /// Fires with no position, button or target data, so handlers must read any input details
    /// themselves.
    /// </summary>
    public static event GameEvent InputDown;
    /// <summary>
    /// Locks and unlocks carry no counter. Two locks followed by one unlock raise three independent
    /// events, so any nesting has to be tracked by the subscribers.
    /// </summary>
    public static event GameEvent GesturesLocked;
    public static event GameEvent GesturesUnlocked;

    /// <summary>
    /// Raised by TriggerLevelLanguageLoaded with no data. Handlers that subscribe after it fired
    /// for a level do not receive it again.
    /// </summary>
    public static event GameEvent LevelLanguageLoaded;
    /// <summary>
    /// Start and stop are separate events, so a subscriber that needs to know whether the talkie is
    /// running has to follow both.
    /// </summary>
    public static event GameEvent TalkieStart;
    public static event GameEvent TalkieStop;
    public static event GameEvent MainMenuChangedStageEvent;
    public static event GameEvent SteamInterfaceConnectedEvent;
    /// <summary>
    /// This is the no-argument event raised by TriggerHUDSkullHasFinishedSinging. It is distinct
    /// from HUDSkullsFinishedSinging below, which carries an actor and a skull type, and
    /// subscribing to one does not deliver the other.
    /// </summary>
    public static event GameEvent HUDSkullFinishedSingingEvent;
    public static event GameEvent CreditsSceneOpenedEvent;
    public static event GameEvent ServantButlerLeftRoomEvent;

    /// <summary>
    /// The only event with this delegate shape. TriggerGhostSkullParticleFinished passes the
    /// particle to it as given.
    /// </summary>
    public static event HUDParticleEvent GhostSkullParticleFinished;

    /// <summary>
    /// Each character event below has its own Trigger method taking a CharacterBehaviour. Handlers
    /// are not filtered by character, so every subscriber runs for every character and must compare
    /// the argument itself if it cares about only one.
    /// </summary>
    public static event CharacterEvent CharEnteredCellEvent;
    /// <summary>
    /// Raised by TriggerCharStateChanged, which passes only the character and neither the old nor
    /// the new state. Handlers must read the state from the character. Because handlers run in
    /// sequence, a later handler sees whatever an earlier one changed.
    /// </summary>
    public static event CharacterEvent CharStateChangeEvent;
    public static event CharacterEvent CharChargeCrashEvent;
    public static event CharacterEvent CharMessedEvent;
    public static event CharacterEvent CharSeenEvent;
    public static event CharacterEvent CharScreamEvent;
    public static event CharacterEvent CharStartedDancing;
    public static event CharacterEvent CharWentIntoHiding;
    public static event CharacterEvent CharGotHitByBottle;
    public static event CharacterEvent CharBumpedWhileBackingEvent;
    public static event CharacterEvent CharScaredByRat;
    public static event CharacterEvent CharScaredByRatTail;
    public static event CharacterEvent CharHitByWallHangingObject;
    public static event CharacterEvent CharBumpedByChest;
    public static event CharacterEvent CharScaredByChestSliding;
    public static event CharacterEvent CharSlippedOnVomit;
    public static event CharacterEvent CharPunchedByGlove;
    public static event CharacterEvent CharPutsOnMessyDress;
    public static event CharacterEvent CharChargedByOtherChar;
    public static event CharacterEvent CharStuckInTrapEvent;
    public static event CharacterEvent CharBeatenUp;
    public static event CharacterEvent CharShotEvent;
    public static event CharacterEvent CharHitByFireBall;
    public static event CharacterEvent CharGotDrunk;
    public static event CharacterEvent CharGotCaughtDancing;
    public static event CharacterEvent CharScaredByVanitySliding;
    public static event CharacterEvent CharPutsOnCleanDress;
    public static event CharacterEvent CharFoughtOverPoisonCandy;
    public static event CharacterEvent CharEatsApple;
    public static event CharacterEvent CharImmediatelyFoundPathtoHidingHole;
    public static event CharacterEvent CharPunched;
    public static event CharacterEvent CharSatAtStool;
    /// <summary>
    /// These two tentacle events use the character shape, so their triggers take a
    /// CharacterBehaviour rather than an ItemBehaviour.
    /// </summary>
    public static event CharacterEvent PunchingTentaclesRaisedEvent;
    public static event CharacterEvent FinalTentaclesRaisedEvent;
    /// <summary>
    /// Raised by TriggerCharacterExploded. The event below is raised by TriggerCharSpanked, whose
    /// name differs from the event's, so search by either name when tracing publishers.
    /// </summary>
    public static event CharacterEvent CharacterExplodedEvent;
    public static event CharacterEvent CharacterSpankedEvent;

    /// <summary>
    /// Raised by TriggerActorScared, not by a method named after this event. Its handlers receive
    /// the actor GameObject and the skull type unchanged.
    /// </summary>
    public static event ActorSanityEvent CharScaredEvent;
    /// <summary>
    /// The floating skull appearing and the floating skull finishing its song are separate events
    /// with the same arguments. Handlers that need the pair have to match them by actor.
    /// </summary>
    public static event ActorSanityEvent FloatingSkullFinishedSinging;
    public static event ActorSanityEvent FloatingSkullAppeared;
    public static event ActorSanityEvent HUDSkullsFinishedSinging;

    /// <summary>
    /// Each item event below has its own Trigger method. Triggers never chain, so raising a
    /// specific event such as VaseDestroyedEvent does not also raise the general
    /// ItemDestroyedEvent. A publisher that wants both must call both triggers.
    /// </summary>
    public static event ItemEvent BumperEvent;
    public static event ItemEvent BottleCrashedOnFilthEvent;
    public static event ItemEvent BottleBreakEvent;
    public static event ItemEvent CurtainedWindowEvent;
    public static event ItemEvent ChinaJiggleEvent;
    public static event ItemEvent VaseJiggleEvent;
    public static event ItemEvent RubbleJiggleEvent;
    public static event ItemEvent VaseDestroyedEvent;
    public static event ItemEvent CoatHangerEvent;
    public static event ItemEvent RatTailEvent;
    public static event ItemEvent AnimalHeadRoarEvent;
    public static event ItemEvent ExplosionEvent;
    public static event ItemEvent HidingHoleDestroyedEvent;
    /// <summary>
    /// On and off are separate events, and neither records the light's current state here.
    /// </summary>
    public static event ItemEvent LightOnEvent;
    public static event ItemEvent LightOffEvent;
    public static event ItemEvent BottlePoisonedDrinkTableEvent;
    public static event ItemEvent TrappedRatTappedEvent;
    public static event ItemEvent TikiScareEvent;
    public static event ItemEvent SlidingItemHasStoppedEvent;
    public static event ItemEvent DressFlapEvent;
    public static event ItemEvent DollVomitingEvent;
    public static event ItemEvent WallBleedingEvent;
    public static event ItemEvent ChinaCabinetChargedEvent;
    public static event ItemEvent CandyBarrelVomitEvent;
    public static event ItemEvent DrinkSpillEvent;
    public static event ItemEvent GramophoneEvent;
    public static event ItemEvent BunnyHoldingEvent;
    public static event ItemEvent BunnyRoarEvent;
    public static event ItemEvent ScreenToggledEvent;
    public static event ItemEvent BroomCleanedFilthEvent;
    public static event ItemEvent RatKilledEvent;
    public static event ItemEvent FlimsyWallDestroyedEvent;
    public static event ItemEvent HidingHoleFlickedEvent;
    /// <summary>
    /// Raised by TriggerItemThrownEnded, whose name differs from this event's.
    /// </summary>
    public static event ItemEvent ItemThrowEndedEvent;
    public static event ItemEvent ItemDestroyedEvent;
    public static event ItemEvent RatTrappedEvent;
    /// <summary>
    /// General tap notice, separate from TrappedRatTappedEvent above. A tap on a trapped rat
    /// reaches this event only if the publisher also calls TriggerItemTapped.
    /// </summary>
    public static event ItemEvent ItemTappedEvent;
    public static event ItemEvent RatKilledByFirecrackerEvent;
    public static event ItemEvent DressGotMessedEvent;
    /// <summary>
    /// Raised by TriggerGoonPeeksOutOfChimney, whose name differs slightly from this event's.
    /// </summary>
    public static event ItemEvent GoonPeekOutOfChimney;
    public static event ItemEvent GramophoneTurnedOffByBottle;
    public static event ItemEvent BunnyTrappedEvent;
    public static event ItemEvent RatCarriedBunnyEvent;
    public static event ItemEvent ArrowCarriedBunny;
    public static event ItemEvent BunnyFellInPunchBowl;
    public static event ItemEvent BunnySpilledDrink;
    public static event ItemEvent FireballLitFire;
    public static event ItemEvent BottleHitCat;
    public static event ItemEvent CatFightCat;
    public static event ItemEvent CatTrapped;
    public static event ItemEvent TentacleChimneyEvent;
    public static event ItemEvent GloveStartedPunchingEvent;
    public static event ItemEvent TentacleSlamEvent;
    public static event ItemEvent TentacleShootEvent;
    public static event ItemEvent BottleCleanedFilthEvent;
    public static event ItemEvent BunnyPinnedOrInPunchEvent;
    public static event ItemEvent CatAppearedEvent;
    public static event ItemEvent ShootingTentacleHitByArrowEvent;
    public static event ItemEvent BottleKilledRatEvent;
    public static event ItemEvent MouseTrapKilledRatEvent;

    #region invokers

    /// <summary>
    /// The null test is needed because an event with no subscribers holds null, and calling it
    /// would throw a NullReferenceException. With the test, triggering with no listeners does
    /// nothing. Every Trigger method below follows the same pattern. Handlers run one after another
    /// in subscription order, on the caller's thread, before this method returns.
    /// </summary>
    public static void TriggerGameSceneOpened() {
        if (GameSceneOpened != null) {
            GameSceneOpened();
        }
    }

    /// <summary>
    /// If a handler throws, the remaining handlers are skipped and the exception propagates out of
    /// this trigger to its caller. One failing pause listener therefore stops the listeners after
    /// it from hearing the pause.
    /// </summary>
    public static void TriggerGamePause() {
        if (GamePauseEvent != null) {
            GamePauseEvent();
        }
    }

    /// <summary>
    /// The invocation list is fixed when the call starts. A handler that removes itself, or adds
    /// another, during this call changes only the next trigger.
    /// </summary>
    public static void TriggerGameUnpause() {
        if (GameUnPauseEvent != null) {
            GameUnPauseEvent();
        }
    }

    /// <summary>
    /// A handler added twice with += runs twice per trigger, and a single -= removes only one of
    /// those entries.
    /// </summary>
    public static void TriggerVictoryScreenOpened() {
        if (VictoryScreenOpenedEvent != null) {
            VictoryScreenOpenedEvent();
        }
    }

    /// <summary>
    /// Raises GameCutsceneOpened. The method name capitalises the S in CutScene, so search by
    /// either spelling.
    /// </summary>
    public static void TriggerGameCutSceneOpened() {
        if (GameCutsceneOpened != null) {
            GameCutsceneOpened();
        }
    }

    public static void TriggerMainMenuOpen() {
        if (MainMenuOpenedEvent != null) {
            MainMenuOpenedEvent();
        }
    }

    public static void TriggerMainMenuChangedStage() {
        if (MainMenuChangedStageEvent != null) {
            MainMenuChangedStageEvent();
        }
    }

    public static void TriggerCameraFinishedMovement() {
        if (CameraFinishedMovementEvent != null) {
            CameraFinishedMovementEvent();
        }
    }

    public static void TriggerHUDScareAnimationFinished() {
        if (HUDScareAnimationFinishedEvent != null) {
            HUDScareAnimationFinishedEvent();
        }
    }

    /// <summary>
    /// The particle is passed through without a null check, so every handler receives the same
    /// reference the publisher gave.
    /// </summary>
    public static void TriggerGhostSkullParticleFinished(GhostSkullParticle particle) {
        if (GhostSkullParticleFinished != null) {
            GhostSkullParticleFinished(particle);
        }
    }

    public static void TriggerLevelLanguageLoaded() {
        if (LevelLanguageLoaded != null) {
            LevelLanguageLoaded();
        }
    }

    public static void TriggerTalkieStart() {
        if (TalkieStart != null) {
            TalkieStart();
        }
    }

    public static void TriggerCreditsSceneOpened() {
        if (CreditsSceneOpenedEvent != null) {
            CreditsSceneOpenedEvent();
        }
    }

    public static void TriggerTalkieStop() {
        if (TalkieStop != null) {
            TalkieStop();
        }
    }

    /// <summary>
    /// Handlers run before this returns. A handler that opens the next text box therefore does so
    /// inside the call that reported the previous one finished.
    /// </summary>
    public static void TriggerTextboxDone() {
        if (TextBoxDoneEvent != null) {
            TextBoxDoneEvent();
        }
    }

    public static void TriggerGhostleveled() {
        if (GhostLeveledEvent != null) {
            GhostLeveledEvent();
        }
    }

    public static void TriggerGhostDeleveled() {
        if (GhostDeleveledEvent != null) {
            GhostDeleveledEvent();
        }
    }

    /// <summary>
    /// Reports one loss per call and passes no count. Subscribers keeping a tally must receive
    /// every call, which holds only if they subscribed before the first one.
    /// </summary>
    public static void TriggerGhostLostSkull() {
        if (GhostLostSkull != null) {
            GhostLostSkull();
        }
    }

    public static void TriggerGhostGainedSkull() {
        if (GhostGainedSkull != null) {
            GhostGainedSkull();
        }
    }

    public static void TriggerButlerLostSkull() {
        if (ButlerLostSkull != null) {
            ButlerLostSkull();
        }
    }

    public static void TriggerButlerGainedSkull() {
        if (ButlerGainedSkull != null) {
            ButlerGainedSkull();
        }
    }

    /// <summary>
    /// Called once per press, and it is raised synchronously on the input path. A slow handler here
    /// delays whatever the caller does after reporting the press.
    /// </summary>
    public static void TriggerInputDown() {
        if (InputDown != null) {
            InputDown();
        }
    }

    /// <summary>
    /// Locked and unlocked have separate triggers with no balance check. Calling this twice without
    /// an unlock simply raises the event twice.
    /// </summary>
    public static void TriggerGesturesLocked() {
        if (GesturesLocked != null) {
            GesturesLocked();
        }
    }

    public static void TriggerGesturesUnlocked() {
        if (GesturesUnlocked != null) {
            GesturesUnlocked();
        }
    }

    public static void TriggerSteamInterfaceConnected() {
        if (SteamInterfaceConnectedEvent != null) {
            SteamInterfaceConnectedEvent();
        }
    }

    /// <summary>
    /// Raises the no-argument HUDSkullFinishedSingingEvent, not the argument-carrying
    /// HUDSkullsFinishedSinging, which TriggerHUDSkullsFinishedSinging below raises.
    /// </summary>
    public static void TriggerHUDSkullHasFinishedSinging() {
        if (HUDSkullFinishedSingingEvent != null) {
            HUDSkullFinishedSingingEvent();
        }
    }

    /// <summary>
    /// Raised with no data about which room or servant. Handlers that need those details must read
    /// them from other state.
    /// </summary>
    public static void TriggerServantButlerLeftRoom() {
        if (ServantButlerLeftRoomEvent != null) {
            ServantButlerLeftRoomEvent();
        }
    }

    /// <summary>
    /// The actor and skull type go to every CharScaredEvent handler as given. Nothing checks that
    /// the actor is non-null or has any particular component.
    /// </summary>
    public static void TriggerActorScared(GameObject actor, HUDBehaviour.HUDSkullType skulltype) {
        if (CharScaredEvent != null) {
            CharScaredEvent(actor, skulltype);
        }
    }

    /// <summary>
    /// Uses the same argument pair as TriggerFloatingSkullAppeared. Handlers tell the two moments
    /// apart only by which event they subscribed to.
    /// </summary>
    public static void TriggerFloatingSkullFinishedSinging(GameObject actor, HUDBehaviour.HUDSkullType skulltype) {
        if (FloatingSkullFinishedSinging != null) {
            FloatingSkullFinishedSinging(actor, skulltype);
        }
    }

    public static void TriggerFloatingSkullAppeared(GameObject actor, HUDBehaviour.HUDSkullType skulltype) {
        if (FloatingSkullAppeared != null) {
            FloatingSkullAppeared(actor, skulltype);
        }
    }

    /// <summary>
    /// Raises HUDSkullsFinishedSinging with its actor and skull type. The similarly named
    /// no-argument event is not raised here.
    /// </summary>
    public static void TriggerHUDSkullsFinishedSinging(GameObject actor, HUDBehaviour.HUDSkullType skulltype) {
        if (HUDSkullsFinishedSinging != null) {
            HUDSkullsFinishedSinging(actor, skulltype);
        }
    }

    /// <summary>
    /// The character triggers from here on share one form: the argument is forwarded unchanged to
    /// the one event each trigger raises.
    /// </summary>
    public static void TriggerCharPunched(CharacterBehaviour character) {
        if (CharPunched != null) {
            CharPunched(character);
        }
    }

    public static void TriggerCharSatAtStool(CharacterBehaviour character) {
        if (CharSatAtStool != null) {
            CharSatAtStool(character);
        }
    }

    public static void TriggerCharImmediatelyFoundPathtoHidingHole(CharacterBehaviour character) {
        if (CharImmediatelyFoundPathtoHidingHole != null) {
            CharImmediatelyFoundPathtoHidingHole(character);
        }
    }

    public static void TriggerCharEatsApple(CharacterBehaviour character) {
        if (CharEatsApple != null) {
            CharEatsApple(character);
        }
    }

    public static void TriggerCharFoughtOverPoisonCandy(CharacterBehaviour character) {
        if (CharFoughtOverPoisonCandy != null) {
            CharFoughtOverPoisonCandy(character);
        }
    }

    public static void TriggerFinalTentaclesRaised(CharacterBehaviour character) {
        if (FinalTentaclesRaisedEvent != null) {
            FinalTentaclesRaisedEvent(character);
        }
    }

    public static void TriggerCharPutsOnCleanDress(CharacterBehaviour character) {
        if (CharPutsOnCleanDress != null) {
            CharPutsOnCleanDress(character);
        }
    }

    public static void TriggerCharGotCaughtDancing(CharacterBehaviour character) {
        if (CharGotCaughtDancing != null) {
            CharGotCaughtDancing(character);
        }
    }

    public static void TriggerCharGotDrunk(CharacterBehaviour character) {
        if (CharGotDrunk != null) {
            CharGotDrunk(character);
        }
    }

    public static void TriggerCharHitByFireBall(CharacterBehaviour character) {
        if (CharHitByFireBall != null) {
            CharHitByFireBall(character);
        }
    }

    public static void TriggerCharShot(CharacterBehaviour character) {
        if (CharShotEvent != null) {
            CharShotEvent(character);
        }
    }

    public static void TriggerCharBeatenUp(CharacterBehaviour character) {
        if (CharBeatenUp != null) {
            CharBeatenUp(character);
        }
    }

    public static void TriggerCharStuckInTrap(CharacterBehaviour character) {
        if (CharStuckInTrapEvent != null) {
            CharStuckInTrapEvent(character);
        }
    }

    public static void TriggerCharPutsOnMessyDress(CharacterBehaviour character) {
        if (CharPutsOnMessyDress != null) {
            CharPutsOnMessyDress(character);
        }
    }

    public static void TriggerCharPunchedByGlove(CharacterBehaviour character) {
        if (CharPunchedByGlove != null) {
            CharPunchedByGlove(character);
        }
    }

    public static void TriggerCharSlippedOnVomit(CharacterBehaviour character) {
        if (CharSlippedOnVomit != null) {
            CharSlippedOnVomit(character);
        }
    }

    public static void TriggerCharBumpedByChest(CharacterBehaviour character) {
        if (CharBumpedByChest != null) {
            CharBumpedByChest(character);
        }
    }

    public static void TriggerCharScaredByChestSliding(CharacterBehaviour character) {
        if (CharScaredByChestSliding != null) {
            CharScaredByChestSliding(character);
        }
    }

    public static void TriggerCharScaredByVanitySliding(CharacterBehaviour character) {
        if (CharScaredByVanitySliding != null) {
            CharScaredByVanitySliding(character);
        }
    }

    public static void TriggerCharHitByWallHangingObject(CharacterBehaviour character) {
        if (CharHitByWallHangingObject != null) {
            CharHitByWallHangingObject(character);
        }
    }

    public static void TriggerCharScaredByRat(CharacterBehaviour character) {
        if (CharScaredByRat != null) {
            CharScaredByRat(character);
        }
    }

    public static void TriggerCharScaredByRatTail(CharacterBehaviour character) {
        if (CharScaredByRatTail != null) {
            CharScaredByRatTail(character);
        }
    }

    public static void TriggerCharBumpedWhileBacking(CharacterBehaviour character) {
        if (CharBumpedWhileBackingEvent != null) {
            CharBumpedWhileBackingEvent(character);
        }
    }

    public static void TriggerCharGotHitByBottle(CharacterBehaviour character) {
        if (CharGotHitByBottle != null) {
            CharGotHitByBottle(character);
        }
    }

    public static void TriggerCharEnteredCell(CharacterBehaviour character) {
        if (CharEnteredCellEvent != null) {
            CharEnteredCellEvent(character);
        }
    }

    /// <summary>
    /// Handlers read the character's state after the change that prompted the call. If a handler
    /// changes the state again, it should call this trigger once more so that the other subscribers
    /// hear the new change.
    /// </summary>
    public static void TriggerCharStateChanged(CharacterBehaviour character) {
        if (CharStateChangeEvent != null) {
            CharStateChangeEvent(character);
        }
    }

    public static void TriggerCharChargeCrash(CharacterBehaviour character) {
        if (CharChargeCrashEvent != null) {
            CharChargeCrashEvent(character);
        }
    }

    public static void TriggerCharChargedByOtherChar(CharacterBehaviour character) {
        if (CharChargedByOtherChar != null) {
            CharChargedByOtherChar(character);
        }
    }

    /// <summary>
    /// Raises CharacterSpankedEvent, despite this method's shorter name.
    /// </summary>
    public static void TriggerCharSpanked(CharacterBehaviour character) {
        if (CharacterSpankedEvent != null) {
            CharacterSpankedEvent(character);
        }
    }

    public static void TriggerCharMessed(CharacterBehaviour character) {
        if (CharMessedEvent != null) {
            CharMessedEvent(character);
        }
    }

    public static void TriggerCharSeen(CharacterBehaviour character) {
        if (CharSeenEvent != null) {
            CharSeenEvent(character);
        }
    }

    /// <summary>
    /// Raises CharacterExplodedEvent. An explosion reported through TriggerExplosion on an item
    /// does not reach these handlers.
    /// </summary>
    public static void TriggerCharacterExploded(CharacterBehaviour character) {
        if (CharacterExplodedEvent != null) {
            CharacterExplodedEvent(character);
        }
    }

    public static void TriggerCharScream(CharacterBehaviour character) {
        if (CharScreamEvent != null) {
            CharScreamEvent(character);
        }
    }

    public static void TriggerCharStartedDancing(CharacterBehaviour character) {
        if (CharStartedDancing != null) {
            CharStartedDancing(character);
        }
    }

    public static void TriggerCharWentIntoHiding(CharacterBehaviour character) {
        if (CharWentIntoHiding != null) {
            CharWentIntoHiding(character);
        }
    }

    /// <summary>
    /// Takes a character, matching the event's delegate shape, even though the event concerns
    /// tentacles.
    /// </summary>
    public static void TriggerPunchingTentaclesRaised(CharacterBehaviour character) {
        if (PunchingTentaclesRaisedEvent != null) {
            PunchingTentaclesRaisedEvent(character);
        }
    }

    /// <summary>
    /// The item triggers from here on forward the ItemBehaviour unchanged. Nothing filters by item,
    /// so every BumperEvent handler runs for every bumper and must compare the argument if it cares
    /// about only one.
    /// </summary>
    public static void TriggerBumper(ItemBehaviour item) {
        if (BumperEvent != null) {
            BumperEvent(item);
        }
    }

    public static void TriggerBottleCrashedOnFilth(ItemBehaviour item) {
        if (BottleCrashedOnFilthEvent != null) {
            BottleCrashedOnFilthEvent(item);
        }
    }

    public static void TriggerBottleBreak(ItemBehaviour item) {
        if (BottleBreakEvent != null) {
            BottleBreakEvent(item);
        }
    }

    public static void TriggerCurtainedWindow(ItemBehaviour item) {
        if (CurtainedWindowEvent != null) {
            CurtainedWindowEvent(item);
        }
    }

    public static void TriggerChinaJiggle(ItemBehaviour item) {
        if (ChinaJiggleEvent != null) {
            ChinaJiggleEvent(item);
        }
    }

    public static void TriggerVaseJiggle(ItemBehaviour item) {
        if (VaseJiggleEvent != null) {
            VaseJiggleEvent(item);
        }
    }

    /// <summary>
    /// Raises only VaseDestroyedEvent. Subscribers to ItemDestroyedEvent hear of the vase only if
    /// the publisher also calls TriggerItemDestroyed.
    /// </summary>
    public static void TriggerVaseDestroyed(ItemBehaviour item) {
        if (VaseDestroyedEvent != null) {
            VaseDestroyedEvent(item);
        }
    }

    public static void TriggerBottlePoisonedDrinkTable(ItemBehaviour item) {
        if (BottlePoisonedDrinkTableEvent != null) {
            BottlePoisonedDrinkTableEvent(item);
        }
    }

    public static void TriggerRubbleJiggle(ItemBehaviour item) {
        if (RubbleJiggleEvent != null) {
            RubbleJiggleEvent(item);
        }
    }

    public static void TriggerCoatHanger(ItemBehaviour item) {
        if (CoatHangerEvent != null) {
            CoatHangerEvent(item);
        }
    }

    public static void TriggerRatTail(ItemBehaviour item) {
        if (RatTailEvent != null) {
            RatTailEvent(item);
        }
    }

    public static void TriggerAnimalHeadRoar(ItemBehaviour item) {
        if (AnimalHeadRoarEvent != null) {
            AnimalHeadRoarEvent(item);
        }
    }

    public static void TriggerExplosion(ItemBehaviour item) {
        if (ExplosionEvent != null) {
            ExplosionEvent(item);
        }
    }

    public static void TriggerHidingHoleDestroyed(ItemBehaviour item) {
        if (HidingHoleDestroyedEvent != null) {
            HidingHoleDestroyedEvent(item);
        }
    }

    public static void TriggerLightOn(ItemBehaviour item) {
        if (LightOnEvent != null) {
            LightOnEvent(item);
        }
    }

    /// <summary>
    /// Raises the off event only, so subscribers that track light state must also handle
    /// TriggerLightOn.
    /// </summary>
    public static void TriggerLightOff(ItemBehaviour item) {
        if (LightOffEvent != null) {
            LightOffEvent(item);
        }
    }

    public static void TriggerTrappedRatTapped(ItemBehaviour item) {
        if (TrappedRatTappedEvent != null) {
            TrappedRatTappedEvent(item);
        }
    }

    public static void TriggerTikiScare(ItemBehaviour item) {
        if (TikiScareEvent != null) {
            TikiScareEvent(item);
        }
    }

    public static void TriggerSlidingItemHasStopped(ItemBehaviour item) {
        if (SlidingItemHasStoppedEvent != null) {
            SlidingItemHasStoppedEvent(item);
        }
    }

    public static void TriggerDressFlap(ItemBehaviour item) {
        if (DressFlapEvent != null) {
            DressFlapEvent(item);
        }
    }

    public static void TriggerDollVomiting(ItemBehaviour item) {
        if (DollVomitingEvent != null) {
            DollVomitingEvent(item);
        }
    }

    public static void TriggerCatAppeared(ItemBehaviour item) {
        if (CatAppearedEvent != null) {
            CatAppearedEvent(item);
        }
    }

    public static void TriggerShootingTentacleHitByArrow(ItemBehaviour item) {
        if (ShootingTentacleHitByArrowEvent != null) {
            ShootingTentacleHitByArrowEvent(item);
        }
    }

    /// <summary>
    /// The rat-killed notices are separate events: this one, the mousetrap one, RatKilledEvent and
    /// RatKilledByFirecrackerEvent. Each trigger raises only its own, so a handler counting every
    /// killed rat subscribes to all that apply.
    /// </summary>
    public static void TriggerBottleKilledRatEvent(ItemBehaviour item) {
        if (BottleKilledRatEvent != null) {
            BottleKilledRatEvent(item);
        }
    }

    public static void TriggerMousetrapKilledRatEvent(ItemBehaviour item) {
        if (MouseTrapKilledRatEvent != null) {
            MouseTrapKilledRatEvent(item);
        }
    }

    public static void TriggerWallBleeding(ItemBehaviour item) {
        if (WallBleedingEvent != null) {
            WallBleedingEvent(item);
        }
    }

    public static void TriggerChinaCabinetCharged(ItemBehaviour item) {
        if (ChinaCabinetChargedEvent != null) {
            ChinaCabinetChargedEvent(item);
        }
    }

    public static void TriggerCandyBarrelVomit(ItemBehaviour item) {
        if (CandyBarrelVomitEvent != null) {
            CandyBarrelVomitEvent(item);
        }
    }

    public static void TriggerDrinkSpill(ItemBehaviour item) {
        if (DrinkSpillEvent != null) {
            DrinkSpillEvent(item);
        }
    }

    public static void TriggerGramophone(ItemBehaviour item) {
        if (GramophoneEvent != null) {
            GramophoneEvent(item);
        }
    }

    public static void TriggerScreenToggled(ItemBehaviour item) {
        if (ScreenToggledEvent != null) {
            ScreenToggledEvent(item);
        }
    }

    public static void TriggerGloveStartedPunching(ItemBehaviour item) {
        if (GloveStartedPunchingEvent != null) {
            GloveStartedPunchingEvent(item);
        }
    }

    public static void TriggerBunnyHoldingEvent(ItemBehaviour item) {
        if (BunnyHoldingEvent != null) {
            BunnyHoldingEvent(item);
        }
    }

    public static void TriggerBunnyRoarEvent(ItemBehaviour item) {
        if (BunnyRoarEvent != null) {
            BunnyRoarEvent(item);
        }
    }

    public static void TriggerBroomCleanedFilthEvent(ItemBehaviour item) {
        if (BroomCleanedFilthEvent != null) {
            BroomCleanedFilthEvent(item);
        }
    }

    public static void TriggerRatKilled(ItemBehaviour item) {
        if (RatKilledEvent != null) {
            RatKilledEvent(item);
        }
    }

    public static void TriggerRatTrapped(ItemBehaviour item) {
        if (RatTrappedEvent != null) {
            RatTrappedEvent(item);
        }
    }

    public static void TriggerFlimsyWallDestroyed(ItemBehaviour item) {
        if (FlimsyWallDestroyedEvent != null) {
            FlimsyWallDestroyedEvent(item);
        }
    }

    public static void TriggerHidingHoleFlicked(ItemBehaviour item) {
        if (HidingHoleFlickedEvent != null) {
            HidingHoleFlickedEvent(item);
        }
    }

    /// <summary>
    /// Raises ItemThrowEndedEvent, whose name differs from this method's.
    /// </summary>
    public static void TriggerItemThrownEnded(ItemBehaviour item) {
        if (ItemThrowEndedEvent != null) {
            ItemThrowEndedEvent(item);
        }
    }

    public static void TriggerTentacleChimneyEvent(ItemBehaviour item) {
        if (TentacleChimneyEvent != null) {
            TentacleChimneyEvent(item);
        }
    }

    public static void TriggerTentacleSlamEvent(ItemBehaviour item) {
        if (TentacleSlamEvent != null) {
            TentacleSlamEvent(item);
        }
    }

    public static void TriggerTentacleShootEvent(ItemBehaviour item) {
        if (TentacleShootEvent != null) {
            TentacleShootEvent(item);
        }
    }

    /// <summary>
    /// The general destruction notice. It is raised only when a publisher calls this method, and
    /// the specific destroyed triggers never call it.
    /// </summary>
    public static void TriggerItemDestroyed(ItemBehaviour item) {
        if (ItemDestroyedEvent != null) {
            ItemDestroyedEvent(item);
        }
    }

    public static void TriggerItemTapped(ItemBehaviour item) {
        if (ItemTappedEvent != null) {
            ItemTappedEvent(item);
        }
    }

    public static void TriggerRatKilledByFirecracker(ItemBehaviour item) {
        if (RatKilledByFirecrackerEvent != null) {
            RatKilledByFirecrackerEvent(item);
        }
    }

    public static void TriggerDressGotMessed(ItemBehaviour item) {
        if (DressGotMessedEvent != null) {
            DressGotMessedEvent(item);
        }
    }

    /// <summary>
    /// Raises GoonPeekOutOfChimney, whose name differs slightly from this method's.
    /// </summary>
    public static void TriggerGoonPeeksOutOfChimney(ItemBehaviour item) {
        if (GoonPeekOutOfChimney != null) {
            GoonPeekOutOfChimney(item);
        }
    }

    public static void TriggerGramophoneTurnedOffByBottle(ItemBehaviour item) {
        if (GramophoneTurnedOffByBottle != null) {
            GramophoneTurnedOffByBottle(item);
        }
    }

    public static void TriggerBunnyTrapped(ItemBehaviour item) {
        if (BunnyTrappedEvent != null) {
            BunnyTrappedEvent(item);
        }
    }

    public static void TriggerRatCarriedBunny(ItemBehaviour item) {
        if (RatCarriedBunnyEvent != null) {
            RatCarriedBunnyEvent(item);
        }
    }

    public static void TriggerArrowCarriedBunny(ItemBehaviour item) {
        if (ArrowCarriedBunny != null) {
            ArrowCarriedBunny(item);
        }
    }

    /// <summary>
    /// Raises BunnyFellInPunchBowl. This is separate from BunnyPinnedOrInPunchEvent below, so a
    /// handler wanting both subscribes to both.
    /// </summary>
    public static void TriggerBunnyFellInPunchbowl(ItemBehaviour item) {
        if (BunnyFellInPunchBowl != null) {
            BunnyFellInPunchBowl(item);
        }
    }

    public static void TriggerBunnyPinnedOrInPunch(ItemBehaviour item) {
        if (BunnyPinnedOrInPunchEvent != null) {
            BunnyPinnedOrInPunchEvent(item);
        }
    }

    public static void TriggerBunnySpilledDrink(ItemBehaviour item) {
        if (BunnySpilledDrink != null) {
            BunnySpilledDrink(item);
        }
    }

    public static void TriggerFireballLitFire(ItemBehaviour item) {
        if (FireballLitFire != null) {
            FireballLitFire(item);
        }
    }

    public static void TriggerCatFightCat(ItemBehaviour item) {
        if (CatFightCat != null) {
            CatFightCat(item);
        }
    }

    public static void TriggerCatTrapped(ItemBehaviour item) {
        if (CatTrapped != null) {
            CatTrapped(item);
        }
    }

    public static void TriggerBottleHitCat(ItemBehaviour item) {
        if (BottleHitCat != null) {
            BottleHitCat(item);
        }
    }

    /// <summary>
    /// Separate from BroomCleanedFilthEvent and BottleCrashedOnFilthEvent. Each trigger raises only
    /// its own event, so handlers for one cleaning path never hear the other.
    /// </summary>
    public static void TriggerBottleCleanedFilth(ItemBehaviour item) {
        if (BottleCleanedFilthEvent != null) {
            BottleCleanedFilthEvent(item);
        }
    }

    #endregion

}
