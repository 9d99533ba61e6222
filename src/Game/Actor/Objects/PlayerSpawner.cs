/*
 * Places a level object that turns each PlayerInfo registered with PlayerManager into a pooled
 * Player near its own position, and keeps the list of spawned players that other code queries for
 * reach and lookups. Reset clears that list and spawns at level start; Tick then lets a new input
 * join through Cheat and calls SpawnPlayers every frame, so players added mid game are spawned
 * too. A player spawns only once its save is ready: network saves must arrive loaded and are
 * requested again about once a second, and local players first claim a save slot. In editor mode
 * the spawner only previews the player animation and draws its spawn spots.
 */
namespace Paris.Game.Actor.Objects
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Linq;
	using Microsoft.Xna.Framework;
	using Paris.Engine;
	using Paris.Engine.Context;
	using Paris.Engine.GameObject;
	using Paris.Engine.Graphics;
	using Paris.Engine.Graphics.Playfield;
	using Paris.Engine.Messaging;
	using Paris.Engine.Save;
	using Paris.Engine.Scene;
	using Paris.Engine.Scene.HUD;
	using Paris.Engine.System;
	using Paris.Engine.System.Networking;
	using Paris.Engine.Types;
	using Paris.Game.Data;
	using Paris.System.Input;

	using NLog;

	public class PlayerSpawner : AnimatedGameObject
	{
		private static Logger log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Loaded only in editor mode, so a placed spawner shows a player figure in the editor.
		/// </summary>
		private const string PLAYER_ANIMATION_PROJECT = "2d\\Animations\\GameObjects\\Player\\jupiter\\Jupiter";

		/// <summary>
		/// Backs FaceRightOnStart; new spawners face right.
		/// </summary>
		private bool aimRight = true;

		public override GameRenderPriority.GamePriority GamePriority
		{
			get
			{
				return GameRenderPriority.GamePriority.ActorsMain;
			}
		}

		public List<Player> Players { get; set; }

		public List<ZipLine> ZipLines { get; private set; }

		/// <summary>
		/// Spawn spots relative to the spawner; GetSpawnPosition indexes this list by PlayerID or
		/// PlayerNetID, so it must have an entry for each of those indices.
		/// </summary>
		[Description("Alternative spawn spot")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public List<PropertyVector2> PlayerOffsetPositions { get; set; }

		#region Properties

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Start facing direction")]
		public bool FaceRightOnStart
		{
			get { return aimRight; }
			set 
			{
				aimRight = value;
                // The setter needs Animator to exist already; the sprite is flipped when the start
                // direction is left.
                Animator.HorizontalFlipped = !aimRight;
			}
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Play intro")]
		public bool PlayIntro { get; set; }

		#endregion Properties

		/// <summary>
		/// Seconds left before the next REQUEST_SAVE packet while a network save is missing.
		/// </summary>
		float requestSaveDelay = 1.0f;
	
		public PlayerSpawner()
		{
			PlayIntro = true;
			PlayerOffsetPositions = new List<PropertyVector2>();
			ZipLines = new List<ZipLine>();
			Players = new List<Player>();

			// Offsets start at X -30 and step 15 to the right, giving -30, -15, 0, 15 and so on,
			// one per possible player.
			float offset = -30;
			for (int ii = 0; ii < GameInfo.GAMEINFO_MAX_NB_PLAYERS; ii++)
			{
				PropertyVector2 vec = new PropertyVector2();
				vec.X = offset;
				PlayerOffsetPositions.Add(vec);
				offset += 15;
			}
		}

		#region Init, Reset...

		public override void Init()
		{
			base.Init();

			// Outside the editor, pools are sized ahead of use and the spawner itself stays
			// invisible, because only the spawned players are drawn.
			if (!ContextManager.Singleton.EditorMode)
			{
				GameObjectPoolManager.Singleton.AddPool(PlayerSettings.PLAYER_TEMPLATE, GameInfo.GAMEINFO_MAX_NB_PLAYERS);
                Animator.Visible = false;
				GameObjectPoolManager.Singleton.AddPool("FX\\DustFX", 4);
				GameObjectPoolManager.Singleton.AddPool("FX\\SplashFX", 8);
				GameObjectPoolManager.Singleton.AddPool("Objects\\Mine", 16);
				// Collected once here, so zip lines added to the scene later are not in this list.
				ZipLines = Scene2d.Active.GetGameObjectsOfType<ZipLine>().ToList();
			}
			else
			{
				Animator.AnimationSetPath = PLAYER_ANIMATION_PROJECT;
				Animator.Init();
				// The editor preview shows this fixed animation index of the player animation set.
				Animator.CurrentAnimation = 17;
			}

			// Registers this spawner on the active scene; Uninit clears it again.
			Scene2d.Active.PlayerSpawner = this;
		}

		public override void Reset()
		{
			base.Reset();

			if (!ContextManager.Singleton.EditorMode)
			{
                Animator.Visible = false;

				// Make sure we disable the cameras only when loading the level.
				foreach (GameObjectLayer.GameObjectData goData in Scene2d.Active.GameObject2dList)
				{
					// Pooled cameras are skipped; clearing StartActive as well keeps the level's
					// placed cameras off after later resets.
					if (goData.gameObject is GameCamera2d && !goData.poolObject)
					{
						goData.gameObject.Active = false;
						goData.gameObject.StartActive = false;
					}
				}
			}

			// Unbind cameras.
			foreach (PlayerInfo pInfo in PlayerManager.Singleton.Players.Where(p => p != null))
			{
				// SpawnPlayers only calls GetCamera when a PlayerInfo has no camera, so clearing
				// them here makes each local player get a fresh camera on respawn.
				pInfo.Camera = null;
			}

			Players.Clear();
			// False means no PLAYER_JOINED_GAME message is sent, and a delta of zero leaves the
			// save-request timer unchanged.
			SpawnPlayers(false, 0.0f);

            Animator.HorizontalFlipped = !FaceRightOnStart;
		}

		public override void Uninit()
		{
			base.Uninit();

			// Unbind cameras.
			foreach (PlayerInfo pInfo in PlayerManager.Singleton.Players.Where(p => p != null))
			{
				pInfo.Camera = null;
			}

			Players.Clear();
			ZipLines.Clear();
			Scene2d.Active.PlayerSpawner = null;
		}

		#endregion Init, Reset...

		#region Update

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			// Runs before SpawnPlayers, so a player who joins by pressing start is picked up in
			// the same frame.
			Cheat();
			SpawnPlayers(true, deltaTime);
		}

		#endregion Update

		#region Player list calls

		public bool IsObjectInPlayerReach(Vector2 i_vSector)
		{
			return IsObjectInPlayerReach(i_vSector, 1); // Default is 1 sector meaning that you can be in 9 sectors.
		}

		public bool IsObjectInPlayerReach(Vector2 i_vSector, int i_reach)
		{
			foreach (Player player in Players)
			{
				if (player.IsInReachOfSector(i_vSector, i_reach))
				{
					return true;
				}
			}
			return false;
		}

		// Method for single player games...
		public bool IsInReach(Vector2 i_vSector, bool i_bMustBeLocal)
		{
			Player firstActivePlayer = null;
			foreach (Player player in Players)
			{
				// Only active players with a PlayerInfo count; among them the one with the lowest
				// PlayerNetID decides, e.g. with net IDs 3 and 1 both in reach, player 1 is used.
				if (player.PlayerInfo != null && player.Active &&  player.IsInReachOfSector(i_vSector, 1))
				{
					if (firstActivePlayer == null || player.PlayerNetID < firstActivePlayer.PlayerNetID)
					{
						firstActivePlayer = player;
					}
				}
			}

			if (firstActivePlayer == null)
			{
				return false;
			}
			else if (!i_bMustBeLocal)
			{
				return true;
			}

			// With i_bMustBeLocal set, the result is true only if that deciding player is local,
			// even if another local player is also in reach.
			return firstActivePlayer.PlayerInfo.IsLocalPlayer;
		}

		#endregion Player list calls

		#region Victory

		public bool DidEveryoneDoVictory()
		{
			return true;
		}

		#endregion Victory

		#region Player Lobby Function

		/// <summary>
		/// True when every PlayerInfo held by PlayerManager has a spawned Player in the list,
		/// judged by count alone.
		/// </summary>
		public bool IsEveryoneReadyToStartMission()
		{
			int numPlayers = 0;
			foreach (Player player in Players)
			{
				numPlayers++;
			}

			return PlayerManager.Singleton.Players.Count == numPlayers;
		}

		#endregion Player Lobby Function

		#region API.

		/// <summary>
		/// Linear search returning the first match, or null when no spawned player has that net ID.
		/// </summary>
		public Player GetPlayerByNetID(int i_playerNetId)
		{
			foreach (Player player in Players)
			{
				if (player.PlayerInfo.PlayerNetID == i_playerNetId)
				{
					return player;
				}
			}

			return null;
		}

		public Player GetPlayerByID(int i_playerId)
		{
			foreach (Player player in Players)
			{ 
				if (player.PlayerInfo.PlayerID == i_playerId)
				{
					return player;
				}
			}

			return null;
		}

		#endregion API.

		#region Render

		public override void Render()
		{
			base.Render();
		}

		public override void RenderEditor()
		{
			base.RenderEditor();

			if (Selected)
			{
				Renderer renderer = Renderer.Singleton;
				foreach (PropertyVector2 playerOffset in PlayerOffsetPositions)
				{
					// Each spawn spot is shown as a red circle of radius 5 while the spawner is
					// selected.
					renderer.DrawCircle(Position2D + playerOffset.Vector, 5, Color.Red);
				}
			}
		}
		#endregion Render

		public void Cheat()
		{
			// Lets a local input join by pressing start, but only in normal play, when offline and
			// while fewer than the maximum players are registered; an input already owned by a
			// PlayerInfo adds nothing.
			ParisInputType input = InputManager.Singleton.SomeonePressedStart(false);
			if (input != ParisInputType.NONE && Scene2d.Active.TypeOfLevel == Scene2d.LevelType.NORMAL_PLAY && !NetworkManagerBase.Singleton.IsConnected && PlayerManager.Singleton.Players.Count < GameInfo.GAMEINFO_MAX_NB_PLAYERS)
			{
				bool playerExists = false;
				foreach (PlayerInfo jPlayer in PlayerManager.Singleton.Players)
				{
					if (jPlayer.Input == input)
					{
						playerExists = true;
					}
				}

				if (!playerExists)
				{
					PlayerManager.Singleton.AddPlayer(input);
				}
			}
		}

		public Vector3 GetSpawnPosition(int i_iPlayerId)
		{
			// The offset's X and Y are added to the spawner position with no Z offset, e.g.
			// spawner at (100, 50, 0) and offset (-15, 0) gives (85, 50, 0).
			return (Position + (new Vector3(PlayerOffsetPositions[i_iPlayerId].X, PlayerOffsetPositions[i_iPlayerId].Y, 0)));
		}

		// This call is used both at the start of the stage and mid game when new players join.
		private void SpawnPlayers(bool i_bIsNewMidGameSpawn, float deltaTime)
		{
			bool waitingOnSave = false;

			// The counter rises on every pass whether or not a player actually spawns, so each
			// call tries each unspawned PlayerInfo at most once; anything left waiting is retried
			// on the next Tick.
			int amountOfPlayersSpawned = Players.Count;
			int lookupStart = 0; // Saves from re-looking up all players who already got used.
			while (amountOfPlayersSpawned < PlayerManager.Singleton.Players.Count)
			{
				amountOfPlayersSpawned++;

				int index = FindFirstNonPlayingPlayer(lookupStart);
				// Searching resumes after the last index found, so the same PlayerInfo is not
				// returned twice in one call.
				lookupStart = index + 1;
				// 4 is what FindFirstNonPlayingPlayer returns when every PlayerInfo already has a
				// spawned player.
				if (index != 4)
				{
					PlayerInfo pInfo = PlayerManager.Singleton.Players[index];
					if (pInfo.Save != null && pInfo.Save.NetworkSave && !pInfo.Save.Loaded)
					{
						waitingOnSave = true;
					}
					else if (pInfo.Save == null || !pInfo.Save.NetworkSave || pInfo.Save.Loaded)
					{
						// Only a loaded save leads to a spawn; an unloaded local save goes to the
						// slot-claiming branch below.
						if (pInfo.Save != null && pInfo.Save.Loaded)
						{
							if (PlayerManager.Singleton.Synched)
							{
								if (pInfo.IsLocalPlayer && pInfo.Camera == null)
								{
									pInfo.Camera = GetCamera();
									if (pInfo.PlayerNetID == 255)
									{
										pInfo.Camera.Fader.StartFade(0.0f, Color.Black);
										pInfo.Camera.StartFadedOut = true;
									}
								}

								// Players come from the pool sized in Init, using the spawner's
								// facing and the PlayerInfo's camera.
								string templateName = PlayerSettings.PLAYER_TEMPLATE;
								Player player = null;

								// Spawn local player with net template
								if (pInfo.PlayerNetID == 255)
								{
									player = (Player)GameObjectPoolManager.Singleton.SpawnObject(templateName, GetSpawnPosition(pInfo.PlayerID), false);
								}
								else
								{
									player = (Player)GameObjectPoolManager.Singleton.SpawnObject(templateName, GetSpawnPosition(pInfo.PlayerNetID), Guid.Empty);
									player.Name = Scene2d.Active.PlayfieldPath;
								}

								player.HorizontalFlipped = !FaceRightOnStart;

								if (NetworkManagerBase.Singleton.IsConnected)
								{
									NetworkManagerBase.Singleton.PacketMan.Write((byte)ParisPacket.ADD_PLAYER, null, true);
								}

								// The player is linked to its PlayerInfo and added to Players,
								// which is what FindFirstNonPlayingPlayer checks, so it will not
								// be spawned again.
								player.PlayerInfo = pInfo;
								player.Camera = pInfo.Camera;
								Players.Add(player);

								if (i_bIsNewMidGameSpawn)
								{
									MessageSystem.Singleton.SendMessage(null, (int)GameMessages.MESSAGE_ID.PLAYER_JOINED_GAME, new JoinLeaveGameExtraInfo(pInfo), false);
								}

								// Give up camera if it's a network player.
								if (pInfo.IsNetworkPlayer)
								{
									// The player already holds the camera reference; only the
									// PlayerInfo drops it.
									pInfo.Camera = null;
								}
							}
							else
							{
								// Until PlayerManager is synched, the current camera is held black
								// and the spawn is retried on later frames.
								if (Scene2d.Active.CurrentCamera != null)
								{
									Scene2d.Active.CurrentCamera.Fader.StartFade(0.0f, Color.Black);
								}
							}
						}
						else if (pInfo.IsLocalPlayer)
						{
							if (pInfo.Camera == null)
							{
								pInfo.Camera = GetCamera();
							}

							// A local player without a save claims slot PlayerID * 3 + 1 (PlayerID
							// 2 uses slot 7) unless that slot has a pending load; marking it
							// Loaded lets the next frame take the spawn branch.
							if (pInfo.Save == null && !SaveSystemBase.Singleton.Saves[(pInfo.PlayerID * 3) + 1].RequestLoad)
							{
								pInfo.Save = (PlayerSave)SaveSystemBase.Singleton.Saves[(pInfo.PlayerID * 3) + 1];
								pInfo.Save.Loaded = true;
								pInfo.Save.SaveDisabled = false;
								pInfo.Save.Used = true;
							}
						}
					}
				}
			}

			if (waitingOnSave)
			{
				// The timer counts down only while some network save is missing, so the request is
				// resent roughly once per second of waiting.
				requestSaveDelay -= deltaTime;
				if (requestSaveDelay <= 0.0f)
				{
					log.Warn("Missing network player save.");
					requestSaveDelay = 1.0f;
					NetworkManagerBase.Singleton.PacketMan.Write((byte)ParisPacket.REQUEST_SAVE, new MessageInfo(null, null, 1), false);
				}
			}

			// Walking backwards keeps indices that are not yet visited valid when disposed players
			// are removed.
			for (int ii = Players.Count - 1; ii >= 0; ii--)
			{
				if (Players[ii].Disposed)
				{
					Players.RemoveAt(ii);
				}
			}
		}

		private GameCamera2d GetCamera()
		{
			// The camera is taken from the pool at the spawner's position.
			return (GameCamera2d)GameObjectPoolManager.Singleton.SpawnObject("GameCamera\\GameCamera", Position, false);
		}

		private int FindFirstNonPlayingPlayer(int i_playerLookupStartPos)
		{
			// Returns the first PlayerManager index at or after the start position whose
			// PlayerInfo is not linked to any spawned Player, or 4 when there is none.
			for (int ii = i_playerLookupStartPos; ii < PlayerManager.Singleton.Players.Count; ii++)
			{
				bool playerFound = false;
				for (int jj = 0; jj < Players.Count && !playerFound; jj++)
				{
					if (PlayerManager.Singleton.Players[ii] == Players[jj].PlayerInfo)
					{
						playerFound = true;
					}
				}

				if (!playerFound)
				{
					return ii;
				}
			}

			return 4;
		}

		/// <summary>
		/// A null player is ignored; otherwise the player is deactivated, its PlayerInfo is removed
		/// from PlayerManager by PlayerID, and its camera is turned off and unlinked.
		/// </summary>
		public void RemovePlayer(Player i_player)
		{
			if (i_player != null)
			{
				i_player.Active = false;
				PlayerManager.Singleton.RemovePlayer(i_player.PlayerInfo.PlayerID);

				if (i_player.Camera != null)
				{
					i_player.Camera.RemoveFollow(i_player);
					i_player.Camera.MustFrameActor = false;
					i_player.Camera.Active = false;
					i_player.Camera.HUD = null;
					i_player.Camera = null;
				}
			}
		}
	}
}
