/*
 * Drives whole play sessions through Program.Play with typed commands and checks the printed log
 * and the GlobalInfo statics afterwards. Play resets the statics that earlier tests leave behind
 * and captures Console output. The string builders (ToSelect, Mission, Shots) chain commands from
 * launch to a given screen. At and Count then read the timestamped log lines. Mission n is always
 * built as n, while the scene's arrays are indexed n-1, so Mission(2) puts the camera at
 * initPos[1].
 */
using GlobalInfo;
using UnityEngine;
using Xunit;

// The scripts share static state.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

public class GameTests
{
	/// <summary>
	/// wait 0.2 is four 0.05 s frames, so the menu has run its first frames before the click; the
	/// 3.1 s wait covers the 3 s loading screen plus slack.
	/// </summary>
	const string ToSelect="wait 0.2\nclick OnPlayButtonPressed\nwait 3.1\n";

	/// <summary>
	/// Plays the commands from the launch, with a progress file of the test's own holding the saved
	/// unlock index, if any, and returns what was printed.
	/// </summary>
	static string Play(string commands,int saved=-1)
	{
		// A fresh temp file for each test keeps one test's saved unlock index from reaching the
		// next.
		PlayerPrefs.path=Path.GetTempFileName();
		if(saved>=0)
			File.WriteAllText(PlayerPrefs.path,"MaxLevels="+saved);
		// These statics outlive a test: an exit sets quit, and pause or clear leaves timeScale at
		// 0. They are reset before output is redirected, so the "timeScale 1" log from this reset
		// lands in the previous writer.
		Application.quit=false;
		Time.timeScale=1;
		Time.realtimeSinceStartup=0;
		var output=new StringWriter();
		Console.SetOut(output);
		Program.Play(new StringReader(commands));
		return output.ToString();
	}

	/// <summary>
	/// From the launch to mission n's briefing, skipped or not.
	/// </summary>
	static string Mission(int n,bool skip=true)
	{
		// Without skip the briefing stays open. Several tests rely on that time to check that
		// nothing runs during it.
		return ToSelect+"click OnMission_"+n+"\nwait 0.8\n"+(skip?"click OnSkip\n":"");
	}

	/// <summary>
	/// Taps at the screen's centre, reloading after every five.
	/// </summary>
	static string Shots(int n)
	{
		// Shots(6) yields six taps with one "press Reload" after the fifth, so the magazine of
		// five never runs dry mid-series.
		return string.Concat(Enumerable.Range(1,n).Select(i=>"tap 400 240\n"+(i%5==0?"press Reload\n":"")));
	}

	/// <summary>
	/// When the last line with the event was printed.
	/// </summary>
	static float At(string output,string e)
	{
		// Debug.Log prefixes each line with the time to two decimals, so the first space-separated
		// word parses as seconds. It throws if no line has the event.
		return float.Parse(output.Split('\n').Last(l=>l.Contains(e)).Split(' ')[0]);
	}

	static int Count(string output,string e)
	{
		return output.Split('\n').Count(l=>l.Contains(e));
	}

	[Fact]
	public void LaunchTurnsSoundAndMusicOnAndOpensTheMenu()
	{
		MainGameInfo.soundFlag=false;
		MainGameInfo.musicFlag=false;
		Assert.Contains("level 1 loaded",Play("wait 0.1\n"));
		Assert.True(MainGameInfo.soundFlag && MainGameInfo.musicFlag);
	}

	[Fact]
	public void SoundToggleFlipsSpriteAndMutesTheListener()
	{
		var output=Play("wait 0.2\nclick OnSoundButtonPressed\nwait 0.1\n");
		Assert.Contains("soundButton: sound_Off",output);
		Assert.Equal(0,AudioListener.volume);
		output=Play("wait 0.2\nclick OnSoundButtonPressed\nclick OnSoundButtonPressed\n");
		// PlayOneShot prints only while AudioListener.volume is above 0, so one of the two clicks
		// is silent and a single sound line is expected.
		Assert.Equal(1,Count(output,"sound buttonClip"));
		Assert.Equal(1,AudioListener.volume);
	}

	[Fact]
	public void EscapeAndExitToggleTheExitPromptAndYesQuits()
	{
		var output=Play("wait 0.2\nkey Escape\nkey Escape\nclick OnExitButtonPressed\nclick OnNoExitPressed\nclick OnExitButtonPressed\nclick OnYesExitPressed\nwait 1\n");
		// Escape opens, Escape closes, Exit opens, No closes, Exit opens: three "shown" lines.
		Assert.Equal(3,Count(output,"exitPanel shown"));
		Assert.Equal(2,Count(output,"featurePanel shown"));
		Assert.EndsWith("quit\n",output);
	}

	[Fact]
	public void PlayShowsLoadingAndOpensMissionSelectAfterThreeSeconds()
	{
		var output=Play(ToSelect);
		Assert.Contains("featurePanel hidden",output);
		Assert.Equal(3,At(output,"level 2 loaded")-At(output,"loadingPanel shown"),2);
	}

	[Fact]
	public void LinksOpenTheirUrlAfterHalfASecond()
	{
		var output=Play("wait 0.2\nclick OnPrivacyButtonPressed\nclick OnMoreButtonPressed\nclick OnRateButtonPressed\nwait 0.6\n");
		Assert.Equal(3,Count(output,"open URL"));
		// The click runs before its frame, at 0.05 + 4×0.05 = 0.25 s. That literal picks that
		// click's sound line, and the URL opens half a second later.
		Assert.Equal(0.5,At(output,"privacy-policy")-At(output,"0.25 sound buttonClip"),2);
	}

	[Fact]
	public void SkipOpensMissionSelectAndTheVoiceEndHidesTheBriefSound()
	{
		var output=Play("wait 0.2\nclick OnBriefFinished\nclick OnSkip\nwait 3.1\n");
		Assert.Contains("briefSound hidden",output);
		Assert.Contains("openingPanel hidden",output);
		Assert.Contains("mainCanvas shown",output);
		Assert.Equal(3,At(output,"level 2 loaded")-At(output,"loadingPanel shown"),2);
	}

	[Fact]
	public void LocksFollowTheSavedIndexClampedAndTimeRunsAgain()
	{
		// With no commands, Play only loads and runs scene 0. The test then drives the selection
		// scene by hand, with time frozen beforehand.
		Play("",9);
		Time.timeScale=0;
		Application.LoadLevel(2);
		var output=new StringWriter();
		Console.SetOut(output);
		Application.Frame(0.05f);
		Assert.Contains("unlock_Images[4] hidden",output.ToString());
		// Index 9 is expected to clamp, so image 4 is hidden and image 5, the last of six, is left
		// untouched.
		Assert.DoesNotContain("unlock_Images[5]",output.ToString());
		Assert.Contains("timeScale 1",output.ToString());
	}

	[Fact]
	public void UnlockedMissionLoadsAndLockedOnesOnlyClick()
	{
		// With saved index 1, missions 3 and 6 only click while mission 2 loads; currentMission is
		// the zero-based 1.
		var output=Play(ToSelect+"click OnMission_3\nclick OnMission_6\nwait 1\nclick OnMission_2\nwait 0.6\n",1);
		Assert.Equal(1,Count(output,"level 3 loaded"));
		Assert.Equal(0.5,At(output,"level 3 loaded")-At(output,"sound buttonClip"),2);
		Assert.Equal(1,MainGameInfo.currentMission);
	}

	[Fact]
	public void EscapeInMissionSelectReturnsToTheMenu()
	{
		var output=Play(ToSelect+"key Escape\nwait 0.6\n");
		Assert.Equal(2,Count(output,"level 1 loaded"));
		Assert.Equal(0.5,At(output,"level 1 loaded")-At(output,"sound buttonClip"),2);
	}

	[Fact]
	public void LoadingClearsTheLastRunAndOpensGameplay()
	{
		MainGameInfo.health=-5;
		MainGameInfo.killedNumber=7;
		MainGameInfo.levelFailFlag=true;
		MainGameInfo.enemyReachedTarget=true;
		Assert.Contains("level 4 loaded",Play(Mission(1,false)));
		Assert.Equal(100,MainGameInfo.health);
		Assert.Equal(0,MainGameInfo.killedNumber);
		Assert.False(MainGameInfo.levelFailFlag || MainGameInfo.enemyReachedTarget);
	}

	[Fact]
	public void BriefingSetsTheMissionUpAndClosesAfterFifteenSeconds()
	{
		var output=Play(Mission(2,false)+"click OnBriefMessageFinished\nwait 15\n",1);
		Assert.Equal(new Vector3(100,0,0),Camera.main.transform.position);
		Assert.Equal(5,MainGameInfo.currentBulletCount);
		Assert.InRange(MainGameInfo.gameTime,120,121);
		foreach(var shown in new[]{"levelMemebers[1] shown","cameraBezier[1] shown","missionBriefingPanels[1] shown","mainUIPanel hidden","briefSounds[1] hidden"})
			Assert.Contains(shown,output);
		Assert.Equal(15,At(output,"missionBriefingPanels[1] hidden")-At(output,"level 4 loaded"),2);
		Assert.False(MainGameInfo.pauseFlag);
	}

	[Fact]
	public void ShotsHitKillAndSpawn()
	{
		var output=Play(Mission(1)+"tap 400 240\ntap 400 240\n");
		// At mission 1 the camera sits at (0,0,0) and a centre tap casts along +z. Enemy 0.0's
		// sphere of radius 1 at z=10 is met at distance 9, hence (0, 0, 9). Two shots hide it,
		// leaving 3 of 5 bullets.
		foreach(var e in new[]{"spawned muzzleFlash","spawned catridge","sound sniperShot","spawned largeBloodEffect at (0, 0, 9)","enemy0.0 hidden"})
			Assert.Contains(e,output);
		Assert.Equal(1,MainGameInfo.killedNumber);
		Assert.Equal(3,MainGameInfo.currentBulletCount);
	}

	[Fact]
	public void NoShotFromTheTopOrAnEmptyMagazineAndAWoundKillsNobody()
	{
		// One centre shot wounds, the tap near the top fires nothing, and four off-target shots
		// empty the magazine. The last tap finds it empty: five flashes, one blood effect, no
		// kill.
		var output=Play(Mission(1)+"tap 400 240\ntap 400 420\n"+string.Concat(Enumerable.Repeat("tap 100 100\n",4))+"tap 400 240\n");
		Assert.Equal(5,Count(output,"spawned muzzleFlash"));
		Assert.Equal(1,Count(output,"spawned largeBloodEffect"));
		Assert.Equal(0,MainGameInfo.killedNumber);
	}

	[Fact]
	public void ReloadRefillsTheMagazine()
	{
		var output=Play(Mission(1)+"tap 100 100\ntap 100 100\npress Reload\n");
		Assert.Contains("sound reloadClip",output);
		Assert.Equal(5,MainGameInfo.currentBulletCount);
	}

	[Fact]
	public void PauseFreezesTimeAndEscapeResumes()
	{
		var output=Play(Mission(1)+"click OnPauseButtonPressed\nwait 0.6\nkey Escape\nwait 0.6\n");
		Assert.Equal(0.5,At(output,"timeScale 0")-At(output,"pausePanel shown"),2);
		Assert.Equal(0.5,At(output,"pausePanel hidden")-At(output,"timeScale 1"),2);
		Assert.Contains("mainUIPanel shown",output);
		Assert.False(MainGameInfo.pauseFlag);
		output=Play(Mission(1)+"click OnPauseButtonPressed\nwait 0.2\nclick OnResumeButtonPressed\nwait 1\n");
		Assert.Equal(1,Time.timeScale);
		Assert.Contains("pausePanel hidden",output);
		output=Play(Mission(1)+"click OnPauseButtonPressed\nwait 0.6\nclick OnResumeButtonPressed\nwait 0.2\nclick OnPauseButtonPressed\nwait 1\n");
		Assert.DoesNotContain("pausePanel hidden",output);
		// Splitting at gameplay's load skips the launch's own "level 1 loaded", so only the load
		// after Main Menu counts.
		Assert.Contains("level 1 loaded",Play(Mission(1)+"click OnPauseButtonPressed\nwait 0.2\nclick OnMainMenuButtonPressed\nwait 1\n").Split("level 4 loaded")[1]);
		Assert.Contains("level 3 loaded",Play(Mission(1)+"click OnPauseButtonPressed\nwait 0.2\nclick OnReplayButtonPressed\nwait 1\n").Split("level 4 loaded")[1]);
	}

	[Fact]
	public void EscapeDoesNothingInTheBriefingOrOnceCleared()
	{
		var output=Play(Mission(1,false)+"key Escape\nclick OnSkip\n"+Shots(6)+"wait 1.6\nkey Escape\nwait 1\n");
		Assert.DoesNotContain("pausePanel",output);
	}

	[Fact]
	public void ReachingTheKillTargetClearsTheMission()
	{
		// Mission 1 needs killTargets[0]=3 kills; the six shots hit the line of enemies at z 10,
		// 14 and 18 two at a time.
		var output=Play(Mission(1)+Shots(6)+"wait 1.6\n");
		Assert.Contains("mainUIPanel hidden",output);
		Assert.Equal(1,At(output,"clearPanel shown")-At(output,"levelClearLabel shown"),2);
		Assert.Equal(1,MainGameInfo.currentMission);
		Assert.Equal(0,Time.timeScale);
	}

	[Fact]
	public void ClearingTheFifthMissionShowsComingSoon()
	{
		// Saved index 4 unlocks mission 5, whose killTargets[4]=10 kills take Shots(20).
		var output=Play(Mission(5)+Shots(20)+"wait 1.6\n",4);
		Assert.Contains("comingSoonPanel shown",output);
		Assert.DoesNotContain("clearPanel",output);
		Assert.Equal(4,MainGameInfo.currentMission);
	}

	[Theory]
	[InlineData(1,"levelFailLabel shown")]
	[InlineData(2,"TimeUpLabel shown")]
	[InlineData(3,null)]
	public void HealthTimeOrAnEnemyAtItsTargetFailsTheMission(int mission,string label)
	{
		// Saved index 2 unlocks missions 1 to 3. The 130 s wait outlasts each failure: three
		// enemies doing 2 damage every 2 s in mission 1, the time limit in mission 2 whose enemies
		// do no damage, and the 10-unit walk at speed 1 in mission 3.
		var output=Play(Mission(mission)+"wait 130\n",2);
		if(label!=null)
			Assert.Contains(label,output);
		else
			Assert.True(MainGameInfo.enemyReachedTarget);
		Assert.Equal(4,At(output,"failPanel shown")-At(output,"mainUIPanel hidden"),2);
		Assert.Equal(0,Time.timeScale);
	}

	[Fact]
	public void NextSavesTheUnlockAndLoadsTheNextMission()
	{
		var output=Play(Mission(1)+Shots(6)+"wait 1.6\nclick OnNextButtonPressed\nwait 0.6\n");
		Assert.Contains("timeScale 1",output);
		Assert.Contains("PlayerPrefs MaxLevels=1",output);
		Assert.Contains("missionBriefingPanels[1] shown",output);
	}

	[Fact]
	public void ReplayAndMainMenuNeverLowerTheSavedIndex()
	{
		var output=Play(Mission(1)+Shots(6)+"wait 1.6\nclick OnReplayButtonPressed\nwait 0.6\nclick OnMainMenuButtonPressed\nwait 0.6\n",4);
		// The saved 4 stays above mission 1's unlock, and SetInt logs every write, so no
		// PlayerPrefs line may appear.
		Assert.Equal(2,Count(output,"missionBriefingPanels[0] shown"));
		Assert.Equal(2,Count(output,"level 1 loaded"));
		Assert.DoesNotContain("PlayerPrefs",output);
	}

	[Fact]
	public void HudShowsBulletsTimeHealthAndTheCentredMarker()
	{
		var output=Play(Mission(1)+"tap 100 100\nwait 28\n");
		// The marker rect is the tap (100,100) less 25 in x, with y flipped from the 480-pixel
		// bottom edge: 480−100−25 = 355.
		foreach(var e in new[]{"bulletText: 4","timeLabel: 28","healthBar[0] hidden","healthBar[1] hidden","aimImage drawn at Rect { x = 75, y = 355, width = 50, height = 50 }"})
			Assert.Contains(e,output);
	}

	[Fact]
	public void ClockAndEnemiesRunOnlyWhilePlayIsNotPaused()
	{
		Play(Mission(1,false)+"wait 5\nclick OnSkip\nwait 9\nclick OnPauseButtonPressed\nwait 5\n");
		// The clock counts only the 9 unpaused seconds; the 5 s briefing and 5 s pause don't
		// count.
		Assert.Equal(990,MainGameInfo.gameTime,0.1);
		// In 9 unpaused seconds each of the three enemies fires at 2, 4, 6 and 8 s: 3×4×2 = 24, so
		// health is 100−24 = 76.
		Assert.Equal(76,MainGameInfo.health);
	}
}
