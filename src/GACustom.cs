/// <summary>
/// Holds a tree of colon-separated name strings, grouped by topic, plus one float ratio. The
/// strings sit inside nested structs that act only as namespaces, so callers reach them by paths
/// such as GACustom.Design.Level.End.Score. The segments of each string mostly follow the struct
/// nesting, but a segment's text often differs from its identifier, as XXLarge becomes "XX-Large".
/// Constants containing {0} are templates to fill through string.Format before use; the others are
/// used as they stand. No type here has fields or methods, so there is no shared state and no call
/// order to keep.
/// </summary>
public class GACustom {
	/// <summary>
	/// Its strings start with "Gold:" and have no Free/Paid split, unlike the gold groups inside
	/// Design, which start with "Gold Consumption" or "Gold Gain".
	/// </summary>
	public struct Business {
		public struct Gold {
			/// <summary>
			/// Each value is const, so C# copies it into every assembly that reads it at compile
			/// time; changing a string takes effect only once those assemblies are rebuilt.
			/// </summary>
			public const string Small = "Gold:Small";
			public const string Medium = "Gold:Medium";
			public const string Large = "Gold:Large";
			public const string ExtraLarge = "Gold:Extra Large";
			public const string XXLarge = "Gold:XX-Large";
		}
	}
	/// <summary>
	/// Holds nearly all the names, nested from zero levels deep (BirdPosition sits directly here)
	/// to five (the Level.Start booster groups); the structs carry no fields, so an instance of any
	/// of them would hold nothing.
	/// </summary>
	public struct Design {

		// Statistics
		public struct Navigation {
			/// <summary>
			/// The screen name is the second segment, and the app foreground and background names
			/// share the same "Navigation:" prefix as the screens.
			/// </summary>
			public const string MainMenu = "Navigation:Main Menu";
			public const string LevelSelection = "Navigation:Level Selection";
			public const string Shop = "Navigation:Shop";
			public const string Settings = "Navigation:Settings";

			public const string AppForeground = "Navigation:App came foreground";
			public const string AppBackground = "Navigation:App went background";
		}

		/// <summary>
		/// Three Connect constants have partner structs of the same name plus an underscore,
		/// because C# forbids a constant and a nested type with one identifier in the same struct.
		/// </summary>
		public struct Init {
			public const string Start = "Init:Application started";
			public const string ConnectParse = "Init:Connect to Parse";
			public const string ConnectFacebook = "Init:Connect to Facebook";
			public const string ConnectGamecenter = "Init:Connect to Gamecenter";
			public const string ServerDataLoaded = "Init:Server data loaded";
			public const string Done = "Init:Initialization done";

			/// <summary>
			/// Each string in an underscored struct is its partner constant's text plus one more
			/// segment, e.g. ConnectParse followed by ":Parse Login" gives Login.
			/// </summary>
			public struct ConnectParse_ {
				public const string Login = "Init:Connect to Parse:Parse Login";
				public const string Signup = "Init:Connect to Parse:Parse Signup";
				public const string Fail = "Init:Connect to Parse:Connection Failed";
			}

			public struct ConnectFacebook_ {
				public const string Success = "Init:Connect to Facebook:Success";
				public const string Fail = "Init:Connect to Facebook:Fail";
			}

			public struct ConnectGamecenter_ {
				public const string Success = "Init:Connect to Gamecenter:Success";
				public const string Fail = "Init:Connect to Gamecenter:Fail";
			}
		}

		public struct Outpost {
			public struct Reached {
				/// <summary>
				/// A fixed name with no template, unlike Unlocked beside it.
				/// </summary>
				public const string Stars = "Outpost:Reached:Stars";
			}
			public struct Unlocked {
				/// <summary>
				/// Template: string.Format(GenericID, 4) gives "Outpost:Unlocked:4"; used without
				/// formatting, the literal "{0}" stays in the name.
				/// </summary>
				public const string GenericID = "Outpost:Unlocked:{0}";
			}
		}

		/// <summary>
		/// Free and Paid end on the item name, while Total puts the item first and ends on Free or
		/// Paid, so one item and kind can be named two ways, e.g. "Fuel Consumption:Free
		/// Fuel:Boosters:Balloon" and "Fuel Consumption:Total Fuel:Boosters:Balloon:Free".
		/// </summary>
		public struct FuelConsumption {
			public struct Free {
				public struct Boosters {
					/// <summary>
					/// The same four booster segment texts recur under Paid, Total.Boosters and the
					/// Level.Start booster groups.
					/// </summary>
					public const string Balloon = "Fuel Consumption:Free Fuel:Boosters:Balloon";
					public const string Magnet = "Fuel Consumption:Free Fuel:Boosters:Magnet";
					public const string Spring = "Fuel Consumption:Free Fuel:Boosters:Spring";
					public const string Speed = "Fuel Consumption:Free Fuel:Boosters:Speed";
				}
				public struct Nitro {
					/// <summary>
					/// The identifier Nitro1 maps to the text "Nitro 1" with a space; any report or
					/// lookup sees the text, not the identifier.
					/// </summary>
					public const string Nitro1 = "Fuel Consumption:Free Fuel:Nitro:Nitro 1";
					public const string Nitro2 = "Fuel Consumption:Free Fuel:Nitro:Nitro 2";
					public const string Nitro3 = "Fuel Consumption:Free Fuel:Nitro:Nitro 3";
				}
			}

			/// <summary>
			/// Its second segment reads "Paid Fuel", where Free has "Free Fuel"; the rest of each
			/// path matches the Free entry with the same identifier.
			/// </summary>
			public struct Paid {
				public struct Boosters {
					public const string Balloon = "Fuel Consumption:Paid Fuel:Boosters:Balloon";
					public const string Magnet = "Fuel Consumption:Paid Fuel:Boosters:Magnet";
					public const string Spring = "Fuel Consumption:Paid Fuel:Boosters:Spring";
					public const string Speed = "Fuel Consumption:Paid Fuel:Boosters:Speed";
				}
				public struct Nitro {
					public const string Nitro1 = "Fuel Consumption:Paid Fuel:Nitro:Nitro 1";
					public const string Nitro2 = "Fuel Consumption:Paid Fuel:Nitro:Nitro 2";
					public const string Nitro3 = "Fuel Consumption:Paid Fuel:Nitro:Nitro 3";
				}
			}

			/// <summary>
			/// Each leaf struct pairs a Free and a Paid string that differ only in their last
			/// segment.
			/// </summary>
			public struct Total {
				public struct Boosters {
					public struct Balloon {
						public const string Free = "Fuel Consumption:Total Fuel:Boosters:Balloon:Free";
						public const string Paid = "Fuel Consumption:Total Fuel:Boosters:Balloon:Paid";
					}
					public struct Magnet {
						public const string Free = "Fuel Consumption:Total Fuel:Boosters:Magnet:Free";
						public const string Paid = "Fuel Consumption:Total Fuel:Boosters:Magnet:Paid";
					}
					public struct Speed {
						public const string Free = "Fuel Consumption:Total Fuel:Boosters:Speed:Free";
						public const string Paid = "Fuel Consumption:Total Fuel:Boosters:Speed:Paid";
					}
					public struct Spring {
						public const string Free = "Fuel Consumption:Total Fuel:Boosters:Spring:Free";
						public const string Paid = "Fuel Consumption:Total Fuel:Boosters:Spring:Paid";
					}
				}
				public struct Nitro {
					public struct Nitro1 {
						public const string Free = "Fuel Consumption:Total Fuel:Nitro:Nitro 1:Free";
						public const string Paid = "Fuel Consumption:Total Fuel:Nitro:Nitro 1:Paid";
					}
					public struct Nitro2 {
						public const string Free = "Fuel Consumption:Total Fuel:Nitro:Nitro 2:Free";
						public const string Paid = "Fuel Consumption:Total Fuel:Nitro:Nitro 2:Paid";
					}
					public struct Nitro3 {
						public const string Free = "Fuel Consumption:Total Fuel:Nitro:Nitro 3:Free";
						public const string Paid = "Fuel Consumption:Total Fuel:Nitro:Nitro 3:Paid";
					}
				}
			}
		}

		/// <summary>
		/// Free has a single source, FuelCube, while Paid has six sizes from ExtraSmall to XXLarge;
		/// Business.Gold and GoldGain.Paid stop at five, with no ExtraSmall.
		/// </summary>
		public struct FuelGain {
			public struct Free {
				public const string FuelCube = "Fuel Gain:Free:Fuel Cube";
			}
			/// <summary>
			/// The second segment here is just "Paid", not "Paid Fuel" as in FuelConsumption.Paid.
			/// </summary>
			public struct Paid {
				public const string ExtraSmall = "Fuel Gain:Paid:Extra Small";
				public const string Small = "Fuel Gain:Paid:Small";
				public const string Medium = "Fuel Gain:Paid:Medium";
				public const string Large = "Fuel Gain:Paid:Large";
				public const string ExtraLarge = "Fuel Gain:Paid:Extra Large";
				public const string XXLarge = "Fuel Gain:Paid:XX-Large";
			}
		}

		/// <summary>
		/// Uses the same Free/Paid/Total layout as FuelConsumption, over five item groups; Hats,
		/// Unlock and Wheels hold {0} templates, so the item's id becomes part of the name.
		/// </summary>
		public struct GoldConsumption {
			public struct Free {
				public struct Fuel {
					public const string ExtraSmall = "Gold Consumption:Free Gold:Fuel:Extra Small";
					public const string Small = "Gold Consumption:Free Gold:Fuel:Small";
					public const string Medium = "Gold Consumption:Free Gold:Fuel:Medium";
					public const string Large = "Gold Consumption:Free Gold:Fuel:Large";
					public const string ExtraLarge = "Gold Consumption:Free Gold:Fuel:Extra Large";
					public const string XXLarge = "Gold Consumption:Free Gold:Fuel:XX-Large";
				}
				public struct Hats {
					/// <summary>
					/// string.Format(GenericHat, "Cap") gives "Gold Consumption:Free
					/// Gold:Hats:Cap"; a null argument is formatted as empty text, which leaves a
					/// name ending in "Hats:".
					/// </summary>
					public const string GenericHat = "Gold Consumption:Free Gold:Hats:{0}";
				}
				public struct Pults {
					public const string Medium = "Gold Consumption:Free Gold:Pults:Medium";
					public const string Large = "Gold Consumption:Free Gold:Pults:Large";
				}
				public struct Unlock {
					/// <summary>
					/// The outpost id becomes the last segment, and an argument that itself
					/// contains a colon adds further segments to the name.
					/// </summary>
					public const string Outpost = "Gold Consumption:Free Gold:Unlock:Outpost:{0}";
				}
				public struct Wheels {
					public const string GenericWheel = "Gold Consumption:Free Gold:Wheels:{0}";
				}
			}
			/// <summary>
			/// Entry for entry like Free, with "Paid Gold" as the second segment.
			/// </summary>
			public struct Paid {
				public struct Fuel {
					public const string ExtraSmall = "Gold Consumption:Paid Gold:Fuel:Extra Small";
					public const string Small = "Gold Consumption:Paid Gold:Fuel:Small";
					public const string Medium = "Gold Consumption:Paid Gold:Fuel:Medium";
					public const string Large = "Gold Consumption:Paid Gold:Fuel:Large";
					public const string ExtraLarge = "Gold Consumption:Paid Gold:Fuel:Extra Large";
					public const string XXLarge = "Gold Consumption:Paid Gold:Fuel:XX-Large";
				}
				public struct Hats {
					public const string GenericHat = "Gold Consumption:Paid Gold:Hats:{0}";
				}
				public struct Pults {
					public const string Medium = "Gold Consumption:Paid Gold:Pults:Medium";
					public const string Large = "Gold Consumption:Paid Gold:Pults:Large";
				}
				public struct Unlock {
					public const string Outpost = "Gold Consumption:Paid Gold:Unlock:Outpost:{0}";
				}
				public struct Wheels {
					public const string GenericWheel = "Gold Consumption:Paid Gold:Wheels:{0}";
				}
			}
			/// <summary>
			/// Leaf structs are listed alphabetically here, not by size as in Free and Paid; the
			/// order of constants has no effect.
			/// </summary>
			public struct Total {
				public struct Fuel {
					public struct ExtraLarge {
						public const string Free = "Gold Consumption:Total Gold:Fuel:Extra Large:Free";
						public const string Paid = "Gold Consumption:Total Gold:Fuel:Extra Large:Paid";
					}
					public struct ExtraSmall {
						public const string Free = "Gold Consumption:Total Gold:Fuel:Extra Small:Free";
						public const string Paid = "Gold Consumption:Total Gold:Fuel:Extra Small:Paid";
					}
					public struct Large {
						public const string Free = "Gold Consumption:Total Gold:Fuel:Large:Free";
						public const string Paid = "Gold Consumption:Total Gold:Fuel:Large:Paid";
					}
					public struct Medium {
						public const string Free = "Gold Consumption:Total Gold:Fuel:Medium:Free";
						public const string Paid = "Gold Consumption:Total Gold:Fuel:Medium:Paid";
					}
					public struct Small {
						public const string Free = "Gold Consumption:Total Gold:Fuel:Small:Free";
						public const string Paid = "Gold Consumption:Total Gold:Fuel:Small:Paid";
					}
					public struct XXLarge {
						public const string Free = "Gold Consumption:Total Gold:Fuel:XX-Large:Free";
						public const string Paid = "Gold Consumption:Total Gold:Fuel:XX-Large:Paid";
					}
				}
				public struct Hats {
					public struct GenericHat {
						/// <summary>
						/// Here {0} comes before the Free/Paid segment: string.Format(Free, "Cap")
						/// gives "Gold Consumption:Total Gold:Hats:Cap:Free".
						/// </summary>
						public const string Free = "Gold Consumption:Total Gold:Hats:{0}:Free";
						public const string Paid = "Gold Consumption:Total Gold:Hats:{0}:Paid";
					}
				}
				public struct Pults {
					public struct Large {
						public const string Free = "Gold Consumption:Total Gold:Pults:Large:Free";
						public const string Paid = "Gold Consumption:Total Gold:Pults:Large:Paid";
					}
					public struct Medium {
						public const string Free = "Gold Consumption:Total Gold:Pults:Medium:Free";
						public const string Paid = "Gold Consumption:Total Gold:Pults:Medium:Paid";
					}
				}
				public struct Unlock {
					public struct Outpost {
						/// <summary>
						/// string.Format(Paid, 3) gives "Gold Consumption:Total
						/// Gold:Unlock:Outpost:3:Paid", with the id in the next-to-last segment.
						/// </summary>
						public const string Free = "Gold Consumption:Total Gold:Unlock:Outpost:{0}:Free";
						public const string Paid = "Gold Consumption:Total Gold:Unlock:Outpost:{0}:Paid";
					}
				}
				public struct Wheels {
					public struct GenericWheel {
						public const string Free = "Gold Consumption:Total Gold::Wheels:{0}:Free";
						public const string Paid = "Gold Consumption:Total Gold::Wheels:{0}:Paid";
					}
				}
			}
		}

		/// <summary>
		/// Repeats GoldConsumption entry for entry, changing only the first segment to "Gold
		/// Consumption In Euros"; editing a path in one of the two groups alone leaves the pair out
		/// of line.
		/// </summary>
		public struct GoldConsumptionInEuros {
			public struct Free {
				public struct Fuel {
					public const string ExtraSmall = "Gold Consumption In Euros:Free Gold:Fuel:Extra Small";
					public const string Small = "Gold Consumption In Euros:Free Gold:Fuel:Small";
					public const string Medium = "Gold Consumption In Euros:Free Gold:Fuel:Medium";
					public const string Large = "Gold Consumption In Euros:Free Gold:Fuel:Large";
					public const string ExtraLarge = "Gold Consumption In Euros:Free Gold:Fuel:Extra Large";
					public const string XXLarge = "Gold Consumption In Euros:Free Gold:Fuel:XX-Large";
				}
				public struct Hats {
					public const string GenericHat = "Gold Consumption In Euros:Free Gold:Hats:{0}";
				}
				public struct Pults {
					public const string Medium = "Gold Consumption In Euros:Free Gold:Pults:Medium";
					public const string Large = "Gold Consumption In Euros:Free Gold:Pults:Large";
				}
				public struct Unlock {
					public const string Outpost = "Gold Consumption In Euros:Free Gold:Unlock:Outpost:{0}";
				}
				public struct Wheels {
					public const string GenericWheel = "Gold Consumption In Euros:Free Gold:Wheels:{0}";
				}
			}
			/// <summary>
			/// Same six fuel sizes, two pult sizes and three templates as Free, under "Paid Gold".
			/// </summary>
			public struct Paid {
				public struct Fuel {
					public const string ExtraSmall = "Gold Consumption In Euros:Paid Gold:Fuel:Extra Small";
					public const string Small = "Gold Consumption In Euros:Paid Gold:Fuel:Small";
					public const string Medium = "Gold Consumption In Euros:Paid Gold:Fuel:Medium";
					public const string Large = "Gold Consumption In Euros:Paid Gold:Fuel:Large";
					public const string ExtraLarge = "Gold Consumption In Euros:Paid Gold:Fuel:Extra Large";
					public const string XXLarge = "Gold Consumption In Euros:Paid Gold:Fuel:XX-Large";
				}
				public struct Hats {
					public const string GenericHat = "Gold Consumption In Euros:Paid Gold:Hats:{0}";
				}
				public struct Pults {
					public const string Medium = "Gold Consumption In Euros:Paid Gold:Pults:Medium";
					public const string Large = "Gold Consumption In Euros:Paid Gold:Pults:Large";
				}
				public struct Unlock {
					public const string Outpost = "Gold Consumption In Euros:Paid Gold:Unlock:Outpost:{0}";
				}
				public struct Wheels {
					public const string GenericWheel = "Gold Consumption In Euros:Paid Gold:Wheels:{0}";
				}
			}
			/// <summary>
			/// Like GoldConsumption.Total, this puts the item first and ends each name on Free or
			/// Paid.
			/// </summary>
			public struct Total {
				public struct Fuel {
					public struct ExtraLarge {
						public const string Free = "Gold Consumption In Euros:Total Gold:Fuel:Extra Large:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Fuel:Extra Large:Paid";
					}
					public struct ExtraSmall {
						public const string Free = "Gold Consumption In Euros:Total Gold:Fuel:Extra Small:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Fuel:Extra Small:Paid";
					}
					public struct Large {
						public const string Free = "Gold Consumption In Euros:Total Gold:Fuel:Large:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Fuel:Large:Paid";
					}
					public struct Medium {
						public const string Free = "Gold Consumption In Euros:Total Gold:Fuel:Medium:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Fuel:Medium:Paid";
					}
					public struct Small {
						public const string Free = "Gold Consumption In Euros:Total Gold:Fuel:Small:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Fuel:Small:Paid";
					}
					public struct XXLarge {
						public const string Free = "Gold Consumption In Euros:Total Gold:Fuel:XX-Large:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Fuel:XX-Large:Paid";
					}
				}
				public struct Hats {
					public struct GenericHat {
						public const string Free = "Gold Consumption In Euros:Total Gold:Hats:{0}:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Hats:{0}:Paid";
					}
				}
				public struct Pults {
					public struct Large {
						public const string Free = "Gold Consumption In Euros:Total Gold:Pults:Large:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Pults:Large:Paid";
					}
					public struct Medium {
						public const string Free = "Gold Consumption In Euros:Total Gold:Pults:Medium:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Pults:Medium:Paid";
					}
				}
				public struct Unlock {
					public struct Outpost {
						public const string Free = "Gold Consumption In Euros:Total Gold:Unlock:Outpost:{0}:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold:Unlock:Outpost:{0}:Paid";
					}
				}
				public struct Wheels {
					public struct GenericWheel {
						public const string Free = "Gold Consumption In Euros:Total Gold::Wheels:{0}:Free";
						public const string Paid = "Gold Consumption In Euros:Total Gold::Wheels:{0}:Paid";
					}
				}
			}
		}

		/// <summary>
		/// Free gains are split by reward kind under the segment "Treasure rewards", whose text
		/// differs from the identifier Rewards; Paid gains are split into five sizes.
		/// </summary>
		public struct GoldGain {
			public struct Free {
				public struct Rewards {
					/// <summary>
					/// The four reward kinds match the four struct names under Treasures, but their
					/// strings share no prefix with those.
					/// </summary>
					public const string Piece = "Gold Gain:Free:Treasure rewards:Piece";
					public const string Treasure = "Gold Gain:Free:Treasure rewards:Treasure";
					public const string Collection = "Gold Gain:Free:Treasure rewards:Collection";
					public const string World = "Gold Gain:Free:Treasure rewards:World";
				}
			}
			public struct Paid {
				public const string Small = "Gold Gain:Paid:Small";
				public const string Medium = "Gold Gain:Paid:Medium";
				public const string Large = "Gold Gain:Paid:Large";
				public const string ExtraLarge = "Gold Gain:Paid:Extra Large";
				public const string XXLarge = "Gold Gain:Paid:XX-Large";
			}
		}
		
		/// <summary>
		/// Four count names sit directly under Social, beside three structs of share actions.
		/// </summary>
		public struct Social {
			public const string FacebookFriends      = "Social:Facebook Friends";
			public const string GameCenterFriends    = "Social:GameCenter Friends";
			public const string Followers            = "Social:Followers";
			public const string Following            = "Social:Following";
			/// <summary>
			/// The two screenshot structs use the same three action segments and differ only in the
			/// second segment, "Shop screenshot" against "LevelCleared screenshot".
			/// </summary>
			public struct ShopScreenshot {
				public const string TakeScreenshot = "Social:Shop screenshot:Take screenshot";
				public const string ShareScreenshot = "Social:Shop screenshot:Share screenshot";
				public const string ShareSuccess = "Social:Shop screenshot:Share success";
			}
			public struct LevelClearedScreenshot {
				public const string TakeScreenshot = "Social:LevelCleared screenshot:Take screenshot";
				public const string ShareScreenshot = "Social:LevelCleared screenshot:Share screenshot";
				public const string ShareSuccess = "Social:LevelCleared screenshot:Share success";
			}
			public struct Everyplay {
				public const string WatchReplay = "Social:Everyplay:Watch replay";
				public const string ShareReplay = "Social:Everyplay:Share replay";
			}
		}

		/// <summary>
		/// Start holds nested booster groups, a pult group and a template; Restart, Pause and
		/// GemCollect are fixed names directly under Level.
		/// </summary>
		public struct Level {
			public struct Start {
				/// <summary>
				/// The three outcome groups each repeat four boosters and three nitro levels,
				/// giving 21 names that differ only in the outcome segment and the last one or two
				/// segments.
				/// </summary>
				public struct BoosterActivation {
					public struct DidActivate {
						public struct Boosters {
							public const string Speed = "Level:Start:Booster Activation:Did Activate:Boosters:Speed";
							public const string Spring = "Level:Start:Booster Activation:Did Activate:Boosters:Spring";
							public const string Balloon = "Level:Start:Booster Activation:Did Activate:Boosters:Balloon";
							public const string Magnet = "Level:Start:Booster Activation:Did Activate:Boosters:Magnet";
						}
						public struct Nitro {
							public const string Nitro1 = "Level:Start:Booster Activation:Did Activate:Nitro:Nitro 1";
							public const string Nitro2 = "Level:Start:Booster Activation:Did Activate:Nitro:Nitro 2";
							public const string Nitro3 = "Level:Start:Booster Activation:Did Activate:Nitro:Nitro 3";
						}
					}
					public struct DidNotActivate {
						public struct Boosters {
							public const string Speed = "Level:Start:Booster Activation:Did Not Activate:Boosters:Speed";
							public const string Spring = "Level:Start:Booster Activation:Did Not Activate:Boosters:Spring";
							public const string Balloon = "Level:Start:Booster Activation:Did Not Activate:Boosters:Balloon";
							public const string Magnet = "Level:Start:Booster Activation:Did Not Activate:Boosters:Magnet";
						}
						public struct Nitro {
							public const string Nitro1 = "Level:Start:Booster Activation:Did Not Activate:Nitro:Nitro 1";
							public const string Nitro2 = "Level:Start:Booster Activation:Did Not Activate:Nitro:Nitro 2";
							public const string Nitro3 = "Level:Start:Booster Activation:Did Not Activate:Nitro:Nitro 3";
						}
					}
					public struct NotEnoughFuel {
						public struct Boosters {
							public const string Speed = "Level:Start:Booster Activation:Not Enough Fuel:Boosters:Speed";
							public const string Spring = "Level:Start:Booster Activation:Not Enough Fuel:Boosters:Spring";
							public const string Balloon = "Level:Start:Booster Activation:Not Enough Fuel:Boosters:Balloon";
							public const string Magnet = "Level:Start:Booster Activation:Not Enough Fuel:Boosters:Magnet";
						}
						public struct Nitro {
							public const string Nitro1 = "Level:Start:Booster Activation:Not Enough Fuel:Nitro:Nitro 1";
							public const string Nitro2 = "Level:Start:Booster Activation:Not Enough Fuel:Nitro:Nitro 2";
							public const string Nitro3 = "Level:Start:Booster Activation:Not Enough Fuel:Nitro:Nitro 3";
						}
					}
				}
				/// <summary>
				/// string.Format(GenericID, 12) gives "Level:Start:ID:12"; Load and End follow the
				/// same "ID:{0}" pattern under their own segment.
				/// </summary>
				public const string GenericID = "Level:Start:ID:{0}";
				public struct Pult {
					public const string Small = "Level:Start:Pult:Small";
					public const string Medium = "Level:Start:Pult:Medium";
					public const string Large = "Level:Start:Pult:Large";
				}
			}
			/// <summary>
			/// Fixed names with no template, so they carry no level id.
			/// </summary>
			public const string Restart = "Level:Restart";
			public const string Pause = "Level:Pause";
			public const string GemCollect = "Level:Gem Collect";
			public struct Load {
				public const string GenericID = "Level:Load:ID:{0}";
			}
			public struct Death {
				/// <summary>
				/// Death and Hit put the argument straight after their segment, with no "ID"
				/// segment, e.g. string.Format(Type, "Fall") gives "Level:Death:Fall".
				/// </summary>
				public const string Type = "Level:Death:{0}";
			}
			/// <summary>
			/// Holds a Yes/No pair for booster use, an ID template and six fixed names.
			/// </summary>
			public struct End {
				public struct UsedBoosters {
					public const string Yes = "Level:End:Used boosters:Yes";
					public const string No = "Level:End:Used boosters:No";
				}
				public const string GenericID = "Level:End:ID:{0}";
				public const string FireDiamonds = "Level:End:Fire Diamonds";
				public const string Gems = "Level:End:Gems";
				public const string Score = "Level:End:Score";
				/// <summary>
				/// The identifier Time_ maps to the plain segment "Time".
				/// </summary>
				public const string Time_ = "Level:End:Time";
				public const string ParDifference = "Level:End:Par Difference";
				public const string Stars = "Level:End:Stars";
			}
			public struct Hit {
				public const string Type = "Level:Hit:{0}";
			}
		}

		/// <summary>
		/// Four kinds, each with a single ID template, e.g. string.Format(Fragment.ID, 7) gives
		/// "Treasures:Fragment:7".
		/// </summary>
		public struct Treasures {
			public struct Collection {
				public const string ID = "Treasures:Collection:{0}";
			}
			public struct Fragment {
				public const string ID = "Treasures:Fragment:{0}";
			}
			public struct Treasure {
				public const string ID = "Treasures:Treasure:{0}";
			}
			public struct World {
				public const string ID = "Treasures:World:{0}";
			}
		}
		/// <summary>
		/// All six are fixed names with no template and no nested group.
		/// </summary>
		public struct Tutorial {
			public const string Start = "Tutorial:Start";
			public const string Wheels = "Tutorial:Wheels";
			public const string Balloon = "Tutorial:Balloon";
			public const string Rings = "Tutorial:Rings";
			public const string End = "Tutorial:End";
			public const string Skip = "Tutorial:Skip";
		}
		/// <summary>
		/// The only string here with no colon, so it forms a one-segment name.
		/// </summary>
		public const string BirdPosition = "Bird Position";
		/// <summary>
		/// Groups names for progress, stage totals, free/paid fuel and gold, and social hub
		/// figures.
		/// </summary>
		public struct Player {
			public const string Progress = "Player:Progress";
			public struct Stages {
				/// <summary>
				/// Stars and Diamonds share the "Player:Stages:" prefix and are fixed names with no
				/// stage id.
				/// </summary>
				public const string Stars = "Player:Stages:Stars";
				public const string Diamonds = "Player:Stages:Diamonds";
			}
			public struct Paid {
				public const string ExtraSmall = "Fuel Gain:Paid:Extra Small";
				public const string Small = "Fuel Gain:Paid:Small";
				public const string Medium = "Fuel Gain:Paid:Medium";
				public const string Large = "Fuel Gain:Paid:Large";
				public const string ExtraLarge = "Fuel Gain:Paid:Extra Large";
				public const string XXLarge = "Fuel Gain:Paid:XX-Large";
			}
			/// <summary>
			/// TotalFuel, TotalGold, OutOfFuel and OutOfGold each hold a Free/Paid pair; unlike the
			/// Total groups elsewhere, Free or Paid follows the resource directly, with no item
			/// segment.
			/// </summary>
			public struct TotalFuel {
				public const string Free = "Player:Total Fuel:Free";
				public const string Paid = "Player:Total Fuel:Paid";
			}
			public struct TotalGold {
				public const string Free = "Player:Total Gold:Free";
				public const string Paid = "Player:Total Gold:Paid";
			}
			public struct OutOfFuel {
				public const string Free = "Player:Out of Fuel:Free";
				public const string Paid = "Player:Out of Fuel:Paid";
			}
			public struct OutOfGold {
				public const string Free = "Player:Out of Gold:Free";
				public const string Paid = "Player:Out of Gold:Paid";
			}
			/// <summary>
			/// ActiveWithinDay, ActiveWithinWeek and All list the same three sources and differ
			/// only in the third segment; Ranking holds three further names.
			/// </summary>
			public struct SocialHub {
				public struct ActiveWithinDay {
					public const string FacebookFriends   = "Player:Social Hub:Active Within Day:Facebook friends";
					public const string GamecenterFriends = "Player:Social Hub:Active Within Day:Gamecenter friends";
					public const string Following         = "Player:Social Hub:Active Within Day:Following";
				}
				public struct ActiveWithinWeek {
					public const string FacebookFriends   = "Player:Social Hub:Active Within Week:Facebook friends";
					public const string GamecenterFriends = "Player:Social Hub:Active Within Week:Gamecenter friends";
					public const string Following         = "Player:Social Hub:Active Within Week:Following";
				}
				public struct All {
					public const string FacebookFriends   = "Player:Social Hub:All:Facebook friends";
					public const string GamecenterFriends = "Player:Social Hub:All:Gamecenter friends";
					public const string Following         = "Player:Social Hub:All:Following";
				}
				public struct Ranking {
					public const string Points         = "Player:Social Hub:Ranking:Points";
					public const string Rank           = "Player:Social Hub:Ranking:Rank";
					public const string RankPercentage = "Player:Social Hub:Ranking:Rank Percentage";
				}
			}
		}

		/// <summary>
		/// Holds the only templates where {0} is the second segment, so the dialog name comes
		/// before the action.
		/// </summary>
		public struct Dialog {
			public struct GenericName {
				/// <summary>
				/// string.Format(Open, "Shop") gives "Dialog:Shop:Open"; Close, Success and Cancel
				/// follow the same pattern.
				/// </summary>
				public const string Open = "Dialog:{0}:Open";
				public const string Close = "Dialog:{0}:Close";
				public const string Success = "Dialog:{0}:Success";
				public const string Cancel = "Dialog:{0}:Cancel";
			}
		}
		/// <summary>
		/// The only non-string constant in the class. Being a const float, it is copied into each
		/// caller at compile time and stored only approximately, so multiplying 1000 by it gives
		/// about 2.59 rather than an exact decimal.
		/// </summary>
		public const float GoldToEuroRatio = 0.00259f;

	}
}
