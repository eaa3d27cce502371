/*
 * Holds the game's shared tuning numbers and resource paths as members of one class, grouped under
 * headings for worlds and levels, HUD and skulls, characters, items, particles, sound clips,
 * animation clip suffixes and character name keys. Nothing here runs; other code reads the values
 * by class name. Every member but NUMBEROFSOUNDCHANNELS is const, so its value is copied into each
 * use when that code is compiled. NUMBEROFSOUNDCHANNELS is an ordinary static field that can
 * change at runtime.
 */
using UnityEngine;

/// <summary>
/// Every member is static or const, so nothing needs an instance and values are read as
/// GLOBALS.NAME.
/// </summary>
public class GLOBALS 
{
	public const int STEAMWORKSAPPID = 0;
	/// <summary>
	/// The only writable member: as a public static int rather than a const, a value assigned at
	/// runtime is seen by every later reader.
	/// </summary>
	public static int NUMBEROFSOUNDCHANNELS = 32;

	//GameWorld States
	public const int NUMBEROFWORLDS = 5;
	/// <summary>
	/// LEVELSPERWORLD and LEVELSINWORLD5 differ (5 and 7), so code that counts levels cannot take
	/// LEVELSPERWORLD for every one of the NUMBEROFWORLDS worlds.
	/// </summary>
	public const int LEVELSPERWORLD = 5;
    public const int LEVELSINWORLD5 = 7;
	public const int MINIMUMLEVELSANITY = 10;

	public const float LEVELINTROZOOMDURATION = 2.5f;
	/// <summary>
	/// The only negative number in the class, so its sign matters to any code that adds or scales
	/// by it.
	/// </summary>
	public const float LEVELINTROZOOMQUANTITY = -5f;
	public const float LEVELINTROZOOMDISTANCE = 1.5f;

	/// <summary>
	/// Like the other paths in this class it is relative and has no file extension, the same form
	/// CameraManager passes to Resources.Load; the name marks it as a prefix rather than a whole
	/// path.
	/// </summary>
	public const string LOGOSCREENPREFIX = "Textures/LogoScreens/Splashscreen";
	public const float LOGOWAITTIME = 2f;

	//HUD

	public const float TEXTWAIT = 3f;

	public const float BARFILLINGTIME = 0.5f; 

	//Skulls
	public const string SKULLMATERIALPATH = "Models/Interface/skull/Materials/";
	public const float SKULLFLIGHTTOHUDDURATION = 0.5f;
	public const float FLOATINGSKULLDURATION = 2f;
	public const float FLOATINGSKULLMAXHEIGHT = 1.5f;
	/// <summary>
	/// A per-character time: a 15-character text at 0.2 each adds up to 3, the same as TEXTWAIT.
	/// </summary>
	public const float CHARACTERFLOATINGTEXTTIMEPERCHAR = 0.2f;
	/// <summary>
	/// An int among floats, so it can be used where a whole number is needed without a cast.
	/// </summary>
	public const int GHOSTCLICKABLESPRITESHEETSIZE = 8;
	/// <summary>
	/// A speed rather than a duration like its neighbours, so raising it makes the skulls faster,
	/// while raising a duration makes things slower.
	/// </summary>
	public const float HUDSKULLMERGESPEED = 100f;
	public const float HUDSKULLBUTTONMOVEDURATION = 1f;
	public const float ITEMCLICKABLESMOKEFPS = 24f;
	
	
	/// <summary>
	/// CLICKSOUNDCLIPPREFIX and HARPSICORDINTROPREFIX are named as prefixes rather than whole clip
	/// paths; both end in _0, as do the four talkie speech paths further down.
	/// </summary>
	public const string CLICKSOUNDCLIPPREFIX = "Interface/CLICK_0";
	public const string LEVELINTROBOXPREFIX = "_HOUSE_BOX_";
	/// <summary>
	/// This string begins with all of LEVELINTROBOXPREFIX, so a test that only checks whether a
	/// name starts with the intro prefix also matches outro names.
	/// </summary>
	public const string LEVELOUTROBOXPREFIX = "_HOUSE_BOX_END_";
	public const string HARPSICORDINTROPREFIX = "Interface/HARPSISCARED_0";

	//Characters
	public const float DEFAULTCHARACTERREACTIONTIME = 0.4f;
	public const float MAXTIMEFORBEATANIMATION = 4f;
	public const float IDLETEXTWAITTIME = 30f;
	public const float BRATIDLEWAITTIMEBEFOREHIDING = 0.2f;
	/// <summary>
	/// The speed multipliers scale a base speed: at 2.5 a base of 2 becomes 5, and
	/// BACKINGSTATESPEEDMULTIPLIER, below 1, slows instead.
	/// </summary>
	public const float GRANDPASPEEDMULTIPLIER = 1.5f;
	public const float GOONSPEEDMULTIPLIER = 2.5f;
	public const float GOONSCANTIME = 3f;
	public const float MAIDWAITINMOUSETRAPTIME = 2.5f;
	public const float MAIDCLEANTIME = 2f;
	/// <summary>
	/// Several timings share a value (FEARDURATION, MAIDWAITINMOUSETRAPTIME and STATUEFUSETIMER at
	/// 2.5; SURPRISEDURATION and the two mom durations at 2) but remain separate constants, so
	/// tuning one leaves the others alone.
	/// </summary>
	public const float FEARDURATION = 2.5f;
	public const float SURPRISEDURATION = 2f;
	public const float MOMTRYONDRESSDURATION = 2f;
	public const float MOMSCREAMDURATION = 2f;
	public const float BRATSPEEDMULTIPLIER = 2f;
	public const float TWINFREEFROMTRAPTIMER = 20f;
	public const float TWINSTEPINOUTCANDYBARREL = 0.1f;
	public const float TWINPUKEDURATION = 4.6f;
	public const float CHARACTERFIGHTDURATION = 3f;
	public const float BUNNYHOLDALERTTIME = 3f;
	public const float BUNNYINDANGERALERTTIME = 1f;
	public const float SCOLDDURATION = 2f;
	public const float BUTLERPUNCHRECOVERYTIME = 1f;
	public const float BUTLERPEEKTIMER = 45f;
	public const float BACKINGSTATESPEEDMULTIPLIER = 0.6f;

	//ITEMS
	public const float STANDARDITEMDURATION = 1f;
	public const float GLOBALCOOLDOWN = 0.5f;
	public const float ITEMIDLEINTERVAL = 3f;
	/// <summary>
	/// ITEMIDLEMININTERVAL and ITEMIDLEMAXINTERVAL bound a range, 7 to 15, that needs the minimum
	/// no greater than the maximum; ITEMIDLEINTERVAL is a separate value of 3, below that range.
	/// </summary>
	public const float ITEMIDLEMININTERVAL = 7f;
	public const float ITEMIDLEMAXINTERVAL = 15f;
	/// <summary>
	/// ITEMTHROWNDURATION equals STANDARDITEMDURATION at 1 but is its own constant, so the two can
	/// be tuned apart.
	/// </summary>
	public const float ITEMTHROWNDURATION = 1f;
	public const float ITEMTHROWNARCHEIGHT = 4f;
	public const float ITEMTHROWNROTATIONSPEED = 20f;
	public const string GHOSTMATERIAL = "Materials/GhostlyMaterial";
	/// <summary>
	/// Speed times lifetime gives the furthest an arrow can travel: 5 × 10 = 50.
	/// </summary>
	public const float ARROWSPEED = 5f;
	public const float ARROWLIFETIME = 10f;
	public const float SPITBALLLIFETIME = 0.3f;
	public const float STATUEFUSETIMER = 2.5f;
	public const float JUGFUSETIMER = 2f;
	public const float CRUMBLINGTIME = 0.5f;
	public const float TIKITURNSPEED = 1f;
	public const float MOVINGCARTSPEED = 1f;
	public const float STANDARDITEMSLIDESPEED = 1.2f;
	public const float RATTAILPEEKDURATION = 3f;
	public const float RATSPEED = 5f;
	public const float RATHOLEENTRYDURATION = 0.3f;
	public const float ANIMALHEADROARDURATION = 1f;
	public const float TENTACLEFLICKINGDURATION = 1.8f;
	public const float CHIMNEYGOONPEEKDURATION = 1.5f;
	public const float TENTACLEPREPSHOTDURATION = 1f;
	public const float TENTACLESHOTDURATION = 0.3f;
	public const float TENTACLEROTATIONSPEED = 1f;
	public const float TENTACLESHOOTINGCOOLDOWN = 3f;
	public const float TIKISPITDURATION = 1f;
	public const float TIKIGETTINGHITDURATION = 0.5f;
	public const float ITEMRESPAWNTIMER = 0.3f;
	/// <summary>
	/// The three firecracker values are set independently: 10 explosions 0.1 apart span 1, while
	/// FIRECRACKERTOTALTIME is 5, and nothing here ties them together.
	/// </summary>
	public const float FIRECRACKERREPEATTIME = 0.1f;
	public const float FIRECRACKERTOTALTIME = 5f;
	public const int FIRECRACKEREXPLOSIONNUMBER = 10;

	//Particles
	public const string SKULLPARTICLE = "Prefabs/Particles/GhostParticles/SkullParticle";
	public const string GLASSSHATTERPARTICLE = "Prefabs/Particles/GlassShatterFX";
	public const string FALLINGBOTTLEBROKEN = "Prefabs/Items/FallingbottleBroken";
	public const string HORIZONTALBOTTLEBROKEN = "Prefabs/Items/HorizontalBottleBroken";
	/// <summary>
	/// Holds the same path as FIRECRACKERPARTICLE, so both name one prefab, yet changing one
	/// constant does not change the other.
	/// </summary>
	public const string FLIMSYWALLPARTICLE = "Prefabs/Particles/FireCrackerFX";
	public const string POWDERKEGPARTICLE = "Prefabs/Particles/ExplosionFX";
	public const string FIRECRACKERPARTICLE = "Prefabs/Particles/FireCrackerFX";
	public const string FIRECRACKERSINGLEPARTICLE = "Prefabs/Particles/DoodadParticles/SingleFireCrackerExplosion";
	public const string CHINASHATTERPARTICLE = "Prefabs/Particles/ChinaShatterFX";
	public const string INSECTPARTICLE = "Prefabs/Particles/DoodadParticles/insectsFX";
	public const string ITEMGHOSTFXPARTICLE = "Prefabs/Particles/GhostParticles/GhostItemFX";

	//Sound
	public const string FLAPPINGOBJECTFLAPCLIP = "Items/FlappingObject/FLAPPINGOBJECT_Flap";
	//ItemEvents
	public const string RATHOLEOPENCLIP = "Items/RatHole/RATHOLE_Openclose";

	/// <summary>
	/// Sound clip paths grouped by item folder; in this block only TENTACLESHOOTCLIPPREFIX is named
	/// as a prefix, and TIKIFINALFIRELOOP is the only one named as a loop.
	/// </summary>
	public const string BOTTLECRASHCLIP = "Items/Bottle/BOTTLE_Crumble";
	public const string BOTTLECARPETHITCLIP = "Items/Bottle/BOTTLE_HitCarpet";
	public const string BOTTLEFALLCLIP = "Items/Bottle/BOTTLE_Fall";
	public const string CHINACABINETJIGGLECLIP = "Items/ChinaCabinet/CHINACABINET_Jiggle";
	public const string CHINACABINETCRUMBLECLIP = "Items/ChinaCabinet/CHINACABINET_Crumble";
	public const string MOUSETRAPARMCLIP = "Items/MouseTrap/MOUSETRAP_Arm";
	public const string MOUSETRAPSPRINGCLIP = "Items/MouseTrap/MOUSETRAP_Spring";
	public const string MOVINGCARTROLLCLIP = "Items/MovingCart/MOVINGCART_Move";
	public const string MOVINGCARTSTOPCLIP = "Items/MovingCart/MOVINGCART_Stop";
	public const string MOVINGCARTCRASHCLIP = "Items/MovingCart/MOVINGCART_Crash";
	public const string RATCRUMBLECLIP = "Items/Rat/RAT_Crumble";
	public const string RATTRAPPEDCLIP = "Items/Rat/RAT_GetTrapped";
	public const string RATRUNCLIP = "Items/Rat/RAT_Run";
	public const string RATTAILPEEKCLIP = "Items/RatTail/RATTAIL_Popout";
	public const string RATTAILCRUMBLECLIP = "Items/RatTail/RATTAIL_Crumble";
	public const string WALLHANGINGOBJECTCRUMBLECLIP = "Items/WallHangingObject/WALLHANGINGOBJECT_Crumble";
	public const string WALLHANGINGOBJECTJIGGLECLIP = "Items/WallHangingObject/WALLHANGINGOBJECT_Jiggle";
	public const string CHESTOPENCLIP = "Items/Chest/CHEST_Open";
	public const string CHESTSWALLOWCLIP = "Items/Chest/CHEST_Swallow";
	public const string VASEJUGJIGGLECLIP = "Items/Vase/VASEJUG_Jiggle";
	public const string VASEJUGCRUMBLECLIP = "Items/Vase/VASEJUG_Crumble";
	public const string VASESTATUEJIGGLECLIP = "Items/Vase/VASESTATUE_Jiggle";
	public const string VASESTATUECRUMBLECLIP = "Items/Vase/VASESTATUE_Crumble";
	public const string VASEDISPENSERCLIP = "Items/Vase/VASEDISPENSER";
	public const string REFLECTINGOBJECTROTATECLIP = "Items/ReflectingObject/REFLECTINGOBJECT_Rotate";
	public const string ANIMALHEADROARCLIP = "Items/AnimalHead/ANIMALHEAD_Roar";
	public const string ANIMALHEADCRUMBLECLIP = "Items/AnimalHead/ANIMALHEAD_Crumble";
	public const string LIGHTONCLIP = "Items/Light/LIGHT_LightOn";
	public const string LIGHTOFFCLIP = "Items/Light/LIGHT_LightOff";
	public const string POWDERKEGEXPLODECLIP = "Items/PowderKeg/POWDERKEG_Explode";
	public const string POWDERKEGFUSECLIP = "Items/PowderKeg/POWDERKEG_Fuse";
	public const string POWDERKEGROLLCLIP = "Items/PowderKeg/POWDERKEG_Roll";
	public const string TIKIFINALFIRELOOP = "Items/Tiki/TIKI_FinalFire_L";
	public const string TIKIFINALLIGHTONCLIP = "Items/Tiki/TIKI_FinalLightOn";
	public const string TIKIFIRESPITCLIP = "Items/Tiki/TIKI_FireSpit";
	public const string TIKILIGHTONCLIP = "Items/Tiki/TIKI_LightOn";
	public const string TIKISPIRITSPITCLIP = "Items/Tiki/TIKI_Spit";
	public const string TIKIROTATECLIP = "Items/Tiki/TIKI_Rotate";
	public const string ARROWHITCLIP = "Items/Arrow/ARROW_Hit";
	public const string ARROWREFLECTCLIP = "Items/Arrow/ARROW_Reflect";
	public const string BLEEDINGWALLCRUMBLECLIP = "Items/BleedingWall/BLEEDINGWALL_Crumble";
	public const string BLEEDINGWALLGUSHCLIP = "Items/BleedingWall/BLEEDINGWALL_Gush";
	public const string DOLLVOMITCLIP = "Items/Doll/DOLL_Vomit";
	public const string DOLLCRUMBLECLIP = "Items/Doll/DOLL_Crumble";
	public const string CANDYBARRELCONTAMINATECLIP = "Items/CandyBarrel/CANDYBARREL_Contaminate";
	public const string CANDYBARRELDROPCANDYCLIP = "Items/CandyBarrel/CANDYBARREL_DropCandy";
	public const string CANDYBARRELDROPVOMITCLIP = "Items/CandyBarrel/CANDYBARREL_DropVomit";
	public const string VOMITPUDDLESLIPCLIP = "Items/Puddle/PUDDLE_Slip";
	public const string LOLLIPOPFALLCLIP = "Items/Lollipop/LOLLIPOP_Fall";
	public const string BOXINGGLOVEPUNCHCLIP = "Items/BoxingGlove/GLOVE_Punch";
	public const string BOXINGGLOVECRUMBLECLIP = "Items/BoxingGlove/GLOVE_Crumble";
	public const string SWITCHPULLCLIP = "Items/Switch/SWITCH_Pull";
	public const string DRESSFLAPCLIP = "Items/Dress/DRESS_Flap";
	public const string DRESSMESSEDCLIP = "Items/Dress/DRESS_GetMessed";
	public const string PAINTINGSCARECLIP = "Items/Painting/PAINTING_Scare";
	public const string PAINTINGCRUMBLECLIP = "Items/Painting/PAINTING_Crumble";
	public const string APPLEBARRELCARAMELCLIP = "Items/AppleBarrel/BARRELAPPLE_Caramel";
	public const string APPLEBARRELDROPAPPLECLIP = "Items/AppleBarrel/BARRELAPPLE_DropApple";
	/// <summary>
	/// Constant names and file names do not always match: WATERBARRELSWIRLCLIP points at a Jiggle
	/// clip and WATERBARRELSPIKECLIP at Contaminate, so read the string, not the name, to know
	/// which asset is meant.
	/// </summary>
	public const string WATERBARRELSWIRLCLIP = "Items/WaterBarrel/BARRELWATER_Jiggle";
	public const string WATERBARRELSPIKECLIP = "Items/WaterBarrel/BARRELWATER_Contaminate";
	public const string CHINASCREENFOLDCLIP = "Items/Screen/SCREEN_Fold";
	public const string CHINASCREENUNFOLDCLIP = "Items/Screen/SCREEN_Unfold";
	public const string GLASSCRACKCLIP = "Items/Glass/GLASS_Crack";
	public const string GLASSCRUMBLECLIP = "Items/Glass/GLASS_Crumble";
	public const string BROOMSWEEPCLIP = "Items/Broom/BROOM_Sweep";
	public const string BUMPERHITCLIP = "Items/Bumper/BUMPER_Hit";
	public const string CURTAINEDWINDOWCLOSECLIP = "Items/CurtainedWindow/CURTAINEDWINDOW_Close";
	public const string CURTAINEDWINDOWOPENCLIP = "Items/CurtainedWindow/CURTAINEDWINDOW_Open";
	public const string TALKIECATSPEECHCLIP = "Items/Talkie/TALKIECAT_Speak_0";
	public const string TALKIEMOOSESPEECHCLIP = "Items/Talkie/TALKIEMOOSE_Speak_0";
	public const string TALKIERAVENSPEECHCLIP = "Items/Talkie/TALKIERAVEN_Speak_0";
	public const string TALKIEGARGOYLESPEECHCLIP = "Items/Talkie/TALKIEGARGOYLE_Speak_0";
	public const string HIDINGHOLECRUMBLECLIP = "Items/HidingHole/HIDINGHOLE_Crumble";
	public const string SPITBALLSPIRITCRUMBLECLIP = "Items/SpitBall/SPITBALLSPIRIT_Crash";
	public const string SPITBALLFIRECRUMBLECLIP = "Items/SpitBall/SPITBALLFIRE_Crash";
	public const string FLIMSYWALLCRUMBLECLIP = "Items/FlimsyWall/FLIMSYWALL_Crumble";
	public const string DRINKTABLESPILLCLIP = "Items/DrinkTable/DRINKTABLE_Spill";
	public const string BUNNYDROPCLIP = "Items/Bunny/BUNNY_Drop";
	public const string BUNNYROARCLIP = "Items/Bunny/BUNNY_Roar";
	public const string GRAMOPHONETURNONCLIP = "Items/Gramophone/GRAMOPHONE_TurnOn";
	public const string GRAMOPHONECRUMBLECLIP = "Items/Gramophone/GRAMOPHONE_Crumble";
	public const string GRAMOPHONEMUSICCLIP = "Items/Gramophone/GRAMOPHONE_Music";
	public const string TENTACLEFLICKCLIP = "Items/Tentacle/TENTACLE_Flick";
	public const string TENTACLEHITCLIP = "Items/Tentacle/TENTACLE_Hit";
	public const string TENTACLEIDLECLIP = "Items/Tentacle/TENTACLE_Idle";
	public const string TENTACLERECOILCLIP = "Items/Tentacle/TENTACLE_Recoil";
	public const string TENTACLESHOOTCLIPPREFIX = "Items/Tentacle/TENTACLE_Shoot_";
	public const string TENTACLESLAMCLIP = "Items/Tentacle/TENTACLE_Slam";
	public const string TENTACLESWATCLIP = "Items/Tentacle/TENTACLE_Swat";
	
	public const string CATEATRATCLIP = "Items/Cat/CAT_EatRat";
	public const string CATJUMPCLIP = "Items/Cat/CAT_Jump";
	public const string CATRUNCLIP = "Items/Cat/CAT_Run";
	public const string CATBELLRINGCLIP = "Items/Cat/CATBELL_Ring";
	
	/// <summary>
	/// INGAMEMUSICCLIPPREFIX is named as a prefix, while MENUMUSICTRACK is a whole path in the same
	/// Music folder.
	/// </summary>
	public const string INGAMEMUSICCLIPPREFIX = "Music/BGM_World";
	public const string MENUMUSICTRACK =  "Music/BGM_MainMenu";
	
	//Animation Clip Names
	public const string SCAREDCLIP = "_Scared";
	/// <summary>
	/// Animation clip names are suffixes beginning with an underscore; L1WALKCLIP, L2WALKCLIP and
	/// L3WALKCLIP differ only in the digit.
	/// </summary>
	public const string ALERTCLIP = "_Alert";
	public const string KOCLIP = "_KO";
	public const string L1WALKCLIP = "_L1_Walk";
	public const string L2WALKCLIP = "_L2_Walk";
	public const string L3WALKCLIP = "_L3_Walk";
	public const string MARBLESCLIP = "_Marbles";
	public const string BACKUPCLIP = "_BackUp";
	public const string IDLECLIP = "_Idle";

	//Character Names
	public const string NARRATOR_NAME = "_NARRATOR_";
	/// <summary>
	/// Name keys are wrapped in underscores, the same style as the level box prefixes; MOMMESSSKIN
	/// and MOMCLEANSKIN below are paths in the Models/Mom folder.
	/// </summary>
	public const string GOON_NAME = "_GOONNAME_";
    public const string MAID_NAME = "_MAIDNAME_";
	public const string BRAT_NAME = "_BRATNAME_";
	public const string MOM_NAME = "_MOMNAME_";
	public const string TALKIE_NAME = "_TALKIE_";
	public const string MOMMESSSKIN = "Models/Mom/momdirty";
	public const string MOMCLEANSKIN = "Models/Mom/momclean";
	/// <summary>
	/// TALKIEHEADTIMEPOPUP is four times TALKIESLIDEINTIME: 2 against 0.5.
	/// </summary>
	public const float TALKIEHEADTIMEPOPUP = 2f;
	public const float TALKIESLIDEINTIME = 0.5f;

}
