/*
 * Describes one milestone objective and tracks its progress. UpdateObjective reads counts and the
 * current time from a TimeLine into currentNumber and currentTime.
 * UpdateWhetherThisObjectiveIsCurrentlyMet then turns those into the currentlyMet and
 * deadlinePassed flags, which only ever go from false to true. GetTextualUpdate and
 * GetFullTextualDescription build the short progress line and the full goal sentence, and
 * CheckWhetherSpeciesMatchesObjectiveGoalSpecies applies the goal-species filters.
 * LoadAllMilestones and UnlockTypeToStringDescription supply the fixed milestone list and the
 * unlock wording.
 */
#pragma warning disable 1591

	[System.Serializable]
	public class ObjectiveDefinition
	{
		//Whether this specific objective is currently met
		public bool currentlyMet;
		
		//Amount that this objective counts at the moment
		public int currentNumber;
		
		//Gametime at the moment
		public int currentTime;
		
		//Whether the deadline has already passed without this objective being met
		public bool deadlinePassed;
		
		//Deadline time, -1 if not used
		public int deadline = -1;
		
		//Time at which we should measure, -1 if not used
		public int measurementTime = -1;
		
		//Required number for objective to be met, default is 1
		public int requiredNumber = 1;
		
		//Type of objective
		public ObjectiveType objectiveType;
		
		//Required age for objective to count, -1 if not used
		public int goalSpeciesAge = -1;
		
		//Objective tracks if species should have leaves
		public bool goalSpeciesRequireLeaves;
		
		//Objective tracks if species should have branches
		public bool goalSpeciesRequiresBranches;
		
		//Whether species should be a tall plant
		public bool goalSpeciesShouldBeTall;
		
		//Whether species should be an animal
		public bool goalSpeciesIsAnimal;
		
		//Species should be in a particular location
		public int goalSpeciesRequireLocationWithIndex = -1;
		
		/// <summary>
		/// Name appended to descriptions when a location index is set; GetTextualUpdate appends it
		/// even when empty, while GetFullTextualDescription appends it only when it is not empty.
		/// </summary>
		public string goalSpeciesLocationName = string.Empty;
		
		//Updates whether this specific objective is currently met, using the provided numbers and times
		public virtual void UpdateWhetherThisObjectiveIsCurrentlyMet()
		{
			// Both flags act as latches: once either is true, later calls return here, so a met
			// objective stays met even if its count later drops.
			if(currentlyMet || deadlinePassed)
			{
				return;
			}
			// The deadline is inclusive: with deadline 50, time 50 can still be met, while time 51
			// closes the objective for good.
			if(deadline != -1 && currentTime > deadline)
			{
				deadlinePassed = true;
			}
			else
			{
				// Without a measurement time the count is checked on every call; with one, it is
				// checked only at the exact matching time.
				if(measurementTime == -1 || currentTime == measurementTime)
				{
					if(currentNumber >= requiredNumber)
					{
						currentlyMet = true;
					}
				}
				// The measurement time is a single chance: that call closes the objective even
				// when it has just become met, leaving both flags true. A currentTime that steps
				// past the measurement time without equalling it is never evaluated.
				if(measurementTime != -1 && currentTime == measurementTime)
				{
					deadlinePassed = true;
				}
			}
		}
		
		//Returns a description of how many of the goal are complete now
		public virtual string GetNumberDescription()
		{
			// Once met, progress is shown as required/required, so a count of 3 against 1 reads
			// "1/1 " rather than "3/1 ". The trailing space lets callers append a noun.
			if(!currentlyMet)
			{
				return currentNumber + "/" + requiredNumber + " ";
			}
			else
			{
				return requiredNumber + "/" + requiredNumber + " ";
			}
		}
		
		//Returns a textual update for the goal/objective, for use in the UI
		public virtual string GetTextualUpdate()
		{
			// Any objective type not handled below yields null, so callers must cope with a
			// missing line.
			if(objectiveType == ObjectiveType.NumberOfLivingOrganisms)
			{
				return GetNumberDescription() + "living organisms";
			}
			else
			{
				if(objectiveType == ObjectiveType.NumberOfStableSpecies)
				{
					return GetNumberDescription() + "stable species";
				}
				else
				{
					if(objectiveType == ObjectiveType.NumberOfSpeciesThatAreACenturyOld)
					{
						// Singular wording is used only when exactly one species is required.
						if(requiredNumber == 1)
						{
							return GetNumberDescription() + "species active for at least 100 years";
						}
						return GetNumberDescription() + "species active at the same time for at least 100 years";
					}
					else
					{
						if(objectiveType == ObjectiveType.NumberOfSpeciesWithBodypart)
						{
							return GetNumberDescription() + "species with bodypart";
						}
						else
						{
							if(objectiveType == ObjectiveType.NumberOfStableHerbivores)
							{
								return GetNumberDescription() + "stable herbivores";
							}
							else if(objectiveType == ObjectiveType.NumberOfStableCarnivores)
							{
								return GetNumberDescription() + "stable carnivores";
							}
							else
							{
								if(objectiveType == ObjectiveType.NumberOfGoalSpecies)
								{
									// The added space follows the one GetNumberDescription already
									// ends with, so the result has two spaces, e.g. "0/1  taller
									// species active" for the tall-plant milestone.
									string description = GetNumberDescription() + " ";
									// Only one trait is named, with leaves taking precedence over
									// tall, then branches, then animal; GetFullTextualDescription
									// uses a different order.
									if(goalSpeciesRequireLeaves == true)
									{
										description += "leaved species";
									}
									else
									{
										if(goalSpeciesShouldBeTall == true)
										{
											description += "taller species";
										}
										else if(goalSpeciesRequiresBranches == true)
										{
											description += "species with branches";
										}
										else if(goalSpeciesIsAnimal == true)
										{
											description += "animal species";
										}
										else
										{
											description += "species";
										}
									}
									if(goalSpeciesAge != -1)
									{
										description += " active";
										// The age figure is written only when a deadline exists;
										// otherwise just "active" is added.
										if(deadline != -1)
										{
											description += " for at least " + goalSpeciesAge + " years";
										}
									}
									if(goalSpeciesRequireLocationWithIndex != -1)
									{
										description += " " + goalSpeciesLocationName;
									}
									return description;
								}
								// Stuff that should never happen
								else
								{
									return null;
								}
							}
						}
					}
				}
			}
		}
		
		//Returns a description of this goal
		public virtual string GetFullTextualDescription()
		{
			// The sentence is assembled as "Make sure that " + requiredNumber + goal phrase + time
			// clause + "."; an unknown type leaves the phrase null, which concatenates as empty.
			string goalDescription = null;
			if(objectiveType == ObjectiveType.NumberOfLivingOrganisms)
			{
				goalDescription = "organisms are alive";
			}
			else
			{
				if(objectiveType == ObjectiveType.NumberOfStableSpecies)
				{
					goalDescription = "species are stable";
				}
				else
				{
					if(objectiveType == ObjectiveType.NumberOfSpeciesThatAreACenturyOld)
					{
						if(requiredNumber == 1)
						{
							goalDescription = "species has been alive for a century";
						}
						else
						{
							goalDescription = "species have been alive at the same time for a century";
						}
					}
					else
					{
						if(objectiveType == ObjectiveType.NumberOfSpeciesWithBodypart)
						{
							goalDescription = "organisms with a particular bodypart are alive";
						}
						else
						{
							if(objectiveType == ObjectiveType.NumberOfStableHerbivores)
							{
								goalDescription = "herbivore species are stable";
							}
							else if(objectiveType == ObjectiveType.NumberOfStableCarnivores)
							{
								goalDescription = "carnivore species are stable";
							}
							else
							{
								if(objectiveType == ObjectiveType.NumberOfGoalSpecies)
								{
									goalDescription = "species";
									// Leaves, then branches, are added as a suffix; tall and
									// animal apply only when neither is set and become a prefix,
									// so at most one trait appears.
									if(goalSpeciesRequireLeaves == true)
									{
										goalDescription += " with leaves";
									}
									else if(goalSpeciesRequiresBranches == true)
									{
										goalDescription += " with branches";
									}
									else
									{
										if(goalSpeciesShouldBeTall == true)
										{
											goalDescription = "taller " + goalDescription;
										}
										else if(goalSpeciesIsAnimal == true)
										{
											goalDescription = "animal " + goalDescription;
										}
									}
									// Without a measurement time the goal is survival, with "s"
									// added for a single species and an age of 100 written as "a
									// century". For example, the tall-plant milestone reads "Make
									// sure that 1 taller species survives a century."
									if(measurementTime == -1)
									{
										goalDescription += " survive";
										if(requiredNumber == 1)
										{
											goalDescription += "s";
										}
										if(goalSpeciesAge != -1)
										{
											if(goalSpeciesAge == 100)
											{
												goalDescription += " a century";
											}
											else
											{
												goalDescription += " " + goalSpeciesAge + " years";
											}
										}
									}
									else
									{
										// With a measurement time the phrase becomes "is still
										// alive" or "are still alive", matching the single check
										// made in the update.
										if(requiredNumber == 1)
										{
											goalDescription += " is";
										}
										else
										{
											goalDescription += " are";
										}
										goalDescription += " still alive";
									}
									if(goalSpeciesRequireLocationWithIndex != -1 && goalSpeciesLocationName != string.Empty)
									{
										goalDescription += " " + goalSpeciesLocationName;
									}
								}
								// Stuff that should never happen
								else
								{
									goalDescription = null;
								}
							}
						}
					}
				}
			}
                        
			string description = null;

			// A deadline takes precedence over a measurement time; e.g. NumberOfLivingOrganisms
			// with requiredNumber 5 and deadline 200 gives "Make sure that 5 organisms are alive,
			// before the year 200."
			if(deadline != -1)
			{
				description = ", before the year " + deadline;
			}
			else
			{
				if(measurementTime != -1)
				{
					description = " in the year " + measurementTime;
				}
				else
				{
					description = string.Empty;
				}
			}

			return "Make sure that " + requiredNumber + " " + goalDescription + description + ".";
		}
		
		
		//Function for updating an objective manually
		public static void UpdateObjective(ObjectiveDefinition objective, TimeLine timeline)
			{

				// With a null timeline the counters keep their old values, but the met and
				// deadline flags are still re-evaluated from them.
				if(timeline != null)
				{
					ObjectiveType type = objective.objectiveType;
                                        
					if(type == ObjectiveType.NumberOfLivingOrganisms)
					{
						objective.currentNumber = timeline.today.GetNumberOfLivingOrganisms();
					}
					else if(type == ObjectiveType.NumberOfStableSpecies)
					{
						objective.currentNumber = timeline.today.GetNumberOfStableSpecies();
					}
					
					else if(type == ObjectiveType.NumberOfSpeciesThatAreACenturyOld)
					{
						// Counts species whose age, as the timeline reports it, is at least 100.
						objective.currentNumber = timeline.GetIndicesOfAllSpeciesWithAgeOfAtLeast(100).Length;
					}
					else if(type == ObjectiveType.NumberOfGoalSpecies)
					{
						// The count is rebuilt from zero on each call, so species that no longer
						// match stop counting; goalSpeciesAge is passed to the age filter
						// unchanged, including -1.
						objective.currentNumber = 0;
						int[] indices = timeline.GetIndicesOfAllSpeciesWithAgeOfAtLeast(objective.goalSpeciesAge);
						int ia;
						for(ia = 0; ia < indices.Length; ia++)
						{
							if(CheckWhetherSpeciesMatchesObjectiveGoalSpecies(indices[ia], objective, timeline))
							{
								objective.currentNumber++;
							}
						}
					}
					
					else if(type == ObjectiveType.NumberOfSpeciesWithBodypart)
					{
						objective.currentNumber = timeline.today.GetNumberOfStableSpecies();
					}
					// currentTime is the count of timeline.line, the unit that deadline and
					// measurementTime are compared against. Types without a branch above, such as
					// stable herbivores or carnivores, keep their previous currentNumber, but the
					// time is still updated.
					objective.currentTime = timeline.line.Count;
				}
				// Runs after the counters are refreshed so that the evaluation sees this call's
				// values.
				objective.UpdateWhetherThisObjectiveIsCurrentlyMet();
			}
		
		//Checks if a species matches the specific properties and constraints that an objective might have
		public static bool CheckWhetherSpeciesMatchesObjectiveGoalSpecies(int speciesIndex, ObjectiveDefinition objective, TimeLine timeLine)
		{
			// speciesIndex must be a valid index into today's species list; every filter that is
			// set must hold, and the first failing one returns false.
			SpeciesDefinition species = timeLine.today.GetAllSpecies()[speciesIndex];
			if(objective.goalSpeciesRequireLeaves == true && species.hasLeaves == false)
			{
				return false;
			}
			else if(objective.goalSpeciesRequiresBranches && species.hasBranches == false)
			{
				return false;
			}
			if(objective.goalSpeciesShouldBeTall == true)
			{
				PlantDefinition plant = species.exampleOrganism as PlantDefinition;
				// Tall means a plant whose stem has more than 3 entries: 4 passes, 3 fails, and
				// any species whose example organism is not a plant fails.
				if(plant == null || plant.stem.Length <= 3)
				{
					return false;
				}
			}
			if(objective.goalSpeciesIsAnimal == true && species.isAnimal == false)
			{
				return false;
			}
			if(objective.goalSpeciesRequireLocationWithIndex != -1)
			{
				bool seen = false;
				// An area with no species list counts as not containing the species.
				if(timeLine.today.allIndicesOfSpeciesPerArea[objective.goalSpeciesRequireLocationWithIndex] == null) return false;
				// Area entries are enumerated as objects and unboxed to int, and the loop stops at
				// the first match.
				foreach(object areaSpeciesIndex in (System.Collections.IEnumerable)timeLine.today.allIndicesOfSpeciesPerArea[objective.goalSpeciesRequireLocationWithIndex])
				{
					if((int)areaSpeciesIndex == speciesIndex && seen == false)
		            {
		                seen = true;
		                break;
		            }
		        }
				if(!seen)
				{
					return false;
				}
			}
			return true;
		}
		
		//Loads objectives manually, with properties set directly in the file
		public static MilestoneDefinition[] LoadAllMilestones(string configurationFileLocation)
		{
			// Builds four fixed milestones, each with a single objective requiring one species and
			// a single unlock. The first counts species at least 100 years old. The others use
			// NumberOfGoalSpecies with goalSpeciesAge 100 plus one trait (tall, branched or
			// animal), so a matching species must also reach that age.
			ObjectiveDefinition containsSpeciesThatAreACenturyOld = new ObjectiveDefinition();
			containsSpeciesThatAreACenturyOld.objectiveType = ObjectiveType.NumberOfSpeciesThatAreACenturyOld;
			containsSpeciesThatAreACenturyOld.requiredNumber = 1;
			MilestoneDefinition SpeciesThatAreACenturyOld = new MilestoneDefinition();
			SpeciesThatAreACenturyOld.name = "Lustrous life";
			SpeciesThatAreACenturyOld.objectives = new ObjectiveDefinition[]{containsSpeciesThatAreACenturyOld};
			SpeciesThatAreACenturyOld.unlocks = new UnlockType[]{UnlockType.SculptingTools};
			SpeciesThatAreACenturyOld.description = "The first step towards every scenario's end goal is to create a plant that can survive on your lands without any help.";


			ObjectiveDefinition containsTallSpecies = new ObjectiveDefinition();
			containsTallSpecies.objectiveType = ObjectiveType.NumberOfGoalSpecies;
			containsTallSpecies.requiredNumber = 1;
			containsTallSpecies.goalSpeciesAge = 100;
			containsTallSpecies.goalSpeciesShouldBeTall = true;
			MilestoneDefinition SpeciesThatAreTall = new MilestoneDefinition();
			SpeciesThatAreTall.name = "Pretty plants";
			SpeciesThatAreTall.objectives = new ObjectiveDefinition[]{containsTallSpecies};
			SpeciesThatAreTall.unlocks = new UnlockType[]{UnlockType.Branches};
			SpeciesThatAreTall.description = "Life comes in all shapes and sizes. Create a taller plant that can still survive.";


			ObjectiveDefinition containsBranchedSpecies = new ObjectiveDefinition();
			containsBranchedSpecies.objectiveType = ObjectiveType.NumberOfGoalSpecies;
			containsBranchedSpecies.requiredNumber = 1;
			containsBranchedSpecies.goalSpeciesAge = 100;
			containsBranchedSpecies.goalSpeciesRequiresBranches = true;
			MilestoneDefinition SpeciesThatAreBranched = new MilestoneDefinition();
			SpeciesThatAreBranched.name = "Vibrant variety";
			SpeciesThatAreBranched.objectives = new ObjectiveDefinition[]{containsBranchedSpecies};
			SpeciesThatAreBranched.unlocks = new UnlockType[]{UnlockType.AnimalEditor};
			SpeciesThatAreBranched.description = "Branches provide some more space for bodyparts. Once your plant with branches survives, you are ready for animals.";


			ObjectiveDefinition containsAnimalSpecies = new ObjectiveDefinition();
			containsAnimalSpecies.objectiveType = ObjectiveType.NumberOfGoalSpecies;
			containsAnimalSpecies.requiredNumber = 1;
			containsAnimalSpecies.goalSpeciesIsAnimal = true;
			containsAnimalSpecies.goalSpeciesAge = 100;
			MilestoneDefinition SpeciesThatAreAnimals = new MilestoneDefinition();
			SpeciesThatAreAnimals.name = "Amazing animals";
			SpeciesThatAreAnimals.objectives = new ObjectiveDefinition[]{containsAnimalSpecies};
			SpeciesThatAreAnimals.unlocks = new UnlockType[]{UnlockType.SenseBodyParts};
			SpeciesThatAreAnimals.description = "Create an animal that can survive on your lands without any help. Make sure it has enough to eat!";

			return new MilestoneDefinition[]{SpeciesThatAreACenturyOld, SpeciesThatAreTall, SpeciesThatAreBranched, SpeciesThatAreAnimals};
		}

		//Returns a string of which feature is unlocked for the milestone, depending on whether it is completed
		public static string UnlockTypeToStringDescription(UnlockType unlockType, bool completed)
		{
			// The prefix depends on completion: Branches gives "You have unlocked branches." when
			// completed and "Unlocks branches." otherwise; an unhandled type returns null and
			// drops the prefix.
			string stringToReturn = null;
			if(completed == true)
			{
				stringToReturn = "You have unlocked ";
			}
			else
			{
				stringToReturn = "Unlocks ";
			}
			if(unlockType == UnlockType.BasicPlantBodyparts)
			{
				return stringToReturn + "basic plant parts in the editor.";
			}
			else if(unlockType == UnlockType.SculptingTools)
			{
				return stringToReturn + "sculpting tools in the editor.";
			}
			else if(unlockType == UnlockType.Branches)
			{
				return stringToReturn + "branches.";
			}
			else if(unlockType == UnlockType.AnimalEditor)
			{
				return stringToReturn + "the animal editor.";
			}
			else if(unlockType == UnlockType.SenseBodyParts)
			{
				return stringToReturn + "ears and eyes.";
			}
			else
			{
				return null;
			}
		}
	}
