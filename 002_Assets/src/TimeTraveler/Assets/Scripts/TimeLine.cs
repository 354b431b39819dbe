/*
 * Runs a grid-based ecosystem one day at a time and keeps every day's WorldState in order in
 * `line`, with the newest entry always being `today`. LiveADay clones yesterday, derives new
 * weather and turns yesterday's sounds into echoes. Then, area by area, it processes plants
 * (pollen and fruit dispersal, deaths), loose particles (pollination, drifting, sprouting) and
 * animals (eating, crying, giving birth, instinct-driven travel). Species membership is found by
 * comparing a definition with each species' example organism, and the result is cached by minified
 * description in today's state. Births and deaths change species counts and add death causes to
 * per-species lists. ICallable fields notify the caller of meteorite events, eaten animals and
 * long play sessions.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Holds the simulation history together with the tuning values, mutators, name generators and
/// callbacks that every simulated day reads.
/// </summary>
[Serializable]
public class TimeLine
{
	/// <summary>
	/// Number of completed LiveADay calls. It is checked against longTimeThreshold before it is
	/// incremented, and it is restored from JSON on load.
	/// </summary>
	public int dayIndex;
	/// <summary>
	/// All WorldStates, oldest first, with today last. Meteorite event times and the creation day
	/// of new species are measured against its Count, not against dayIndex.
	/// </summary>
	public Array  line = new Array();
	public WorldState  today;
	
	/// <summary>
	/// Supplies each day's weather and the random wind directions used to scatter pollen and fruit.
	/// </summary>
	public Climate  climate;
	
	/// <summary>
	/// When false, newborn animals and sprouting fruits are never passed to a mutator.
	/// </summary>
	public bool  evolution = true;
	/// <summary>
	/// Copied onto every plant created by sprouting or by manual placement.
	/// </summary>
	public bool  sexualReproduction = true;
	/// <summary>
	/// When true, each plant gets a random 0 to 0.5 energy added to its first fruit slot whose
	/// saved energy is not -1.
	/// </summary>
	public bool  randomEnergyBoosts = true;
	
	/// <summary>
	/// Both mutators stay null until PrepareMutators runs, so it has to be called before any day in
	/// which evolution can trigger a mutation.
	/// </summary>
	public PlantMutator  plantMutator;
	public AnimalMutator  animalMutator;
	public PlantSpeciesNameGenerator  plantSpeciesNameGenerator = new PlantSpeciesNameGenerator();
	public AnimalSpeciesNameGenerator  animalSpeciesNameGenerator = new AnimalSpeciesNameGenerator();
	
	/// <summary>
	/// Probability per newborn animal or sprouting fruit; 0.3 means roughly three in ten offspring
	/// are mutated when evolution is on.
	/// </summary>
	public float  chanceForMutation = 0.3f;
	/// <summary>
	/// While an area holds fewer plants than this, dispersal is kept on the grid. A fruit blown off
	/// the edge lands in its parent's cell, and a particle sitting on a planted cell keeps
	/// drifting.
	/// </summary>
	public int  noCheatingAboveNumberOfLifeForms = 15;
	/// <summary>
	/// A new organism joins the most similar existing species only if the comparator scores it at
	/// least this high; otherwise a new species is created.
	/// </summary>
	public float  minimumSimilarityToBelongToSpecies = 0.97f;
	
	public Boo.Lang.ICallable getRandomWindDirection;
	
	/// <summary>
	/// Set whenever a cell's occupants change during a day. Area lists are then rebuilt once, after
	/// the new day has been pushed, instead of after every change.
	/// </summary>
	public bool  listUpdateNeeded;
	
	/// <summary>
	/// One-shot name for the next species that gets created. It is cleared when used, and while it
	/// is empty a name generator supplies the name.
	/// </summary>
	public string  nextSpeciesName = string.Empty;
	
	/// <summary>
	/// Each of these lists collects Vector2(areaIndex, cellIndex) entries. They are emptied by
	/// their Get... method and by JumpAhead.
	/// </summary>
	public Array  areaAndCellIndexOfPlantsRecentlyDiedFromSoftness;
	public Array  areaAndCellIndexOfPlantsRecentlyDamagedByLowTemperature;
	public Array  areaAndCellIndexOfPlantsRecentlyDamagedByHighTemperature;
	public Array  areaAndCellIndexOfPlantsRecentlyDamagedByWind;
	
	/// <summary>
	/// Tolerance handed to the sound and organism trigger matching of instincts.
	/// </summary>
	public float  flexibilityInterval = 0.05f;
	/// <summary>
	/// Minimum number of days of age between two cries of the same animal.
	/// </summary>
	public int  numberOfDaysBetweenCry = 5;
	/// <summary>
	/// Day count from which playedALongTimeCallBack starts firing.
	/// </summary>
	public int  longTimeThreshold = 5000;
	
	/// <summary>
	/// An event fires on the day when its time equals line.Count, measured before today is pushed.
	/// </summary>
	public MeteoriteEvent[] events = new MeteoriteEvent[] {};
	
	/// <summary>
	/// lockCreation and eventOccurs are both invoked when a meteorite event fires; eventOccurs also
	/// receives the event's index.
	/// </summary>
	public Boo.Lang.ICallable lockCreation;
	public Boo.Lang.ICallable eventOccurs;
	
	/// <summary>
	/// Invoked when a meat eater starts eating prey found next to its cell.
	/// </summary>
	public Boo.Lang.ICallable animalGetsEatenCallBack;
	
	public Boo.Lang.ICallable playedALongTimeCallBack;
	
	/// <summary>
	/// Pushes the first state, so line.Count is 1 before any day is lived. With that, an event
	/// whose time is 1 fires on the first LiveADay.
	/// </summary>
	public TimeLine( WorldArea[] areas )
	{
		climate = Climate.CreateSimpleClimate();
		
		today = new WorldState();
		today.weather = climate.CreateNewWeatherState();
		today.areas = areas;
		line.Push( this.today );
		
		areaAndCellIndexOfPlantsRecentlyDiedFromSoftness = new Array();
		areaAndCellIndexOfPlantsRecentlyDamagedByHighTemperature = new Array();
		areaAndCellIndexOfPlantsRecentlyDamagedByLowTemperature = new Array();
		areaAndCellIndexOfPlantsRecentlyDamagedByWind = new Array();
	}
	
	/// <summary>
	/// Both mutators read their body parts from the same bundles table.
	/// </summary>
	public void  PrepareMutators( Hashtable bodyPartBundles )
	{
		plantMutator = new PlantMutator();
		plantMutator.organismObjectFileImporter.bodyPartBundles = bodyPartBundles;
		
		animalMutator = new AnimalMutator();
		animalMutator.organismObjectFileImporter.bodyPartBundles = bodyPartBundles;
	}
	
	public void  LiveADay()
	{	
		// Reset so that only changes made during this day trigger the list rebuild at the end.
		listUpdateNeeded = false;
		
		WorldState yesterday = this.today;
		// Yesterday stays in line as it is; the new day's weather is derived from yesterday's
		// weather rather than drawn fresh.
		this.today = yesterday.Clone();
		this.today.weather = this.climate.CreateWeatherStateFromWeatherState( yesterday.weather );
		
		// Sounds made yesterday become today's echoes, which hearing instincts read. Only the
		// sound tables at indices 0 to 2 are carried over.
		this.today.echos[0] = yesterday.sounds[0];
		this.today.echos[1] = yesterday.sounds[1];
		this.today.echos[2] = yesterday.sounds[2];
	
		// Per area, plants act first, then loose particles, then animals, so animals see the
		// plants and particles as they are after that day's plant and particle changes.
		for(int areaIndex = 0; areaIndex < this.today.areas.Length; areaIndex++)
			{
				this.LetAllPlantsInAreaLiveADay( areaIndex );	
				this.LetAllParticlesInAreaLiveADay( areaIndex );		
				this.LetAllAnimalsInAreaLiveADay( areaIndex );
			}
		
		// Counts consecutive days with at least one living member; a day with none resets the
		// count to 0.
		foreach( SpeciesDefinition species in this.today.GetAllSpecies() )
			if( species.numberOfLivingOrganisms > 0 )
				species.numberOfYearsNotExtinct++;
			else
				species.numberOfYearsNotExtinct = 0;
		
		// Tracks each event's position so eventOccurs can report which event fired.
		int eventIndex = 0;
		foreach( MeteoriteEvent eventDef in  this.events )
		{
		
			if( eventDef.time == line.Count )
			{
				if( this.eventOccurs != null ) this.eventOccurs.Call( new object[]{ eventIndex } );
				foreach( WorldArea areaToChange in this.today.areas )
				{
					// A firing event overrides the sunlight factor of every area with the event's
					// value.
					areaToChange.sunLightFactor = eventDef.sunLightFactor;
				}
				
				if( this.lockCreation != null ) this.lockCreation.Call( new object[0] );
			}
			
			eventIndex++;
		}
		
		
		// The state is pushed after event effects are applied, so the stored day already includes
		// them.
		line.Push( this.today );
		
		// The lists are rebuilt only once per day, and only if something moved, spawned or died.
		if( this.listUpdateNeeded )
			foreach( WorldArea area in this.today.areas )
				area.UpdateLists();
		
		// Fires on every day once dayIndex has reached the threshold, not just once. With 5000, it
		// fires on the call where dayIndex is 5000 and on each later call.
		if( this.playedALongTimeCallBack != null && this.dayIndex >= this.longTimeThreshold ) this.playedALongTimeCallBack.Call( new object[0] );
		this.dayIndex++;
	}
	
	/// <summary>
	/// Walks allPlants while plantIndex keeps the parallel cellIndicesOfPlants entry aligned. Dead
	/// plants are cleared from their cells here, but they stay in allPlants until the lists are
	/// rebuilt.
	/// </summary>
	public void  LetAllPlantsInAreaLiveADay(int areaIndex)
	{
		int cellIndex = 0;
		int beginEndCell = 0;
		int plantIndex = 0;
				
		foreach( LivingPlant eachPlant in this.today.areas[areaIndex].allPlants )
		{
			eachPlant.LiveADay();
			
			// Only the first fruit slot that is not -1 gets the boost; the break stops after it.
			if( this.randomEnergyBoosts )
				for( int fruitIndex = 0; fruitIndex < eachPlant.energySavedPerFruit.Length; fruitIndex++ )
					if( eachPlant.energySavedPerFruit[fruitIndex] != -1 )
					{
						eachPlant.energySavedPerFruit[fruitIndex] = eachPlant.energySavedPerFruit[fruitIndex] + UnityEngine.Random.Range(0f, 0.5f);
						break;
					}
				
			cellIndex = this.today.areas[areaIndex].cellIndicesOfPlants[plantIndex];
			
			// A plant is logged in at most one damage list, checked in the order wind, high
			// temperature, low temperature.
			if( eachPlant.damageByWind ) this.areaAndCellIndexOfPlantsRecentlyDamagedByWind.Push( new Vector2(areaIndex, cellIndex) );
			else if( eachPlant.damageByHighTemperature ) this.areaAndCellIndexOfPlantsRecentlyDamagedByHighTemperature.Push( new Vector2(areaIndex, cellIndex) );
			else if( eachPlant.damageByLowTemperature ) this.areaAndCellIndexOfPlantsRecentlyDamagedByLowTemperature.Push( new Vector2(areaIndex, cellIndex) );
			
			int stamenIndex = 0;
			
			// Each stamen with pollen sends a single pollen particle, carrying a clone of the
			// parent's definition, one step in a random wind direction. A step off the grid
			// returns -1 and the pollen is dropped.
			foreach( int pollen in eachPlant.pollenCreatedPerStamen )
			{
				if(  pollen > 0 )
				{
					beginEndCell = WorldArea.StepFromCellWithIndexInDirection( cellIndex, (WindDirection)this.climate.getRandomWindDirection.Call( new object[0] ) );
					
					if( beginEndCell != -1 )
					{
						LivingPollen newPollen = new LivingPollen( (PlantDefinition)eachPlant.definition.Clone() );
						this.today.areas[areaIndex].cells[beginEndCell].AddParticle( newPollen );
						listUpdateNeeded = true;
					}
				}
				
				stamenIndex++;
			}
			
			// Each ready fruit gets its own random step and is dropped if it leaves the grid,
			// unless the small-area rule below keeps it in the parent's cell.
			foreach (object fruitIndex in eachPlant.indicesOfFruitsThatAreReady)
			{
				beginEndCell = WorldArea.StepFromCellWithIndexInDirection( cellIndex, (WindDirection)this.climate.getRandomWindDirection.Call( new object[0] ) );
					
				if( this.today.areas[areaIndex].allPlants.Length < this.noCheatingAboveNumberOfLifeForms && beginEndCell == -1) beginEndCell = cellIndex;
				
				if( beginEndCell != -1 )
				{
					// The fruit carries the parent's offspring definition, which is what the
					// particle pass later mutates and plants.
					LivingFruit newFruit = new LivingFruit(eachPlant.GetOffspringDefinition());
					this.today.areas[areaIndex].cells[beginEndCell].AddParticle( newFruit );
					listUpdateNeeded = true;
				}
			}
			
			// The cell is emptied and a cause is chosen. Wind and temperature damage come first;
			// then a zero daily energy profit is blamed on unused water or sunlight being zero;
			// then a lack of expected fruits; otherwise old age.
			if( eachPlant.dying )
			{				
				cellIndex = this.today.areas[areaIndex].cellIndicesOfPlants[plantIndex];
				
				this.today.areas[areaIndex].cells[cellIndex].plant = null;
				listUpdateNeeded = true;
				
				DeathCause deathCause = new DeathCause();
				if( eachPlant.damageByWind ) deathCause = DeathCause.DamagedByWind;
				else if( eachPlant.damageByLowTemperature ) deathCause = DeathCause.DamagedByLowTemperature;
				else if( eachPlant.damageByHighTemperature ) deathCause = DeathCause.DamagedByHighTemperature;
				else if( eachPlant.energyProfitPerDay == 0 )
				{
					if( eachPlant.waterNotUsedPerDay == 0 ) deathCause = DeathCause.NotEnoughGroundWater;
					else if( eachPlant.sunLightNotUsedPerDay == 0 ) deathCause = DeathCause.NotEnoughSunLight;
					else Debug.LogWarning("Death cause cannot be determined.");
				}
				else if ( eachPlant.expectedAmountOfFruits == 0 ) deathCause = DeathCause.NotEnoughEnergyForOffspring;
				else deathCause = DeathCause.OldAge;
				
				// particle is false, so the species loses one living organism.
				RegisterPlantDeathCause( eachPlant.definition, eachPlant.manuallyAdded, deathCause, false );
			}
			
			plantIndex++;
		}
	}
	
	/// <summary>
	/// Each particle is handled in exactly one of four ways: it pollinates, it drifts, it sprouts,
	/// or it is discarded as lacking space.
	/// </summary>
	public void  LetAllParticlesInAreaLiveADay(int areaIndex)
	{
		int particleIndex = 0;

		bool keep = true;
		
		foreach (LivingParticle particle in this.today.areas[areaIndex].allParticles)
		{
			// cellIndicesOfParticles runs parallel to allParticles, so particleIndex gives this
			// particle's cell.
			int cellIndex = this.today.areas[areaIndex].cellIndicesOfParticles[particleIndex];
			
			WorldCell cell = this.today.areas[areaIndex].cells[cellIndex];
			
			keep = true;
			
			// Pollen that lands on a plant pollinates it only if the plant is not yet fertilized;
			// either way the pollen is then removed.
			if( particle.GetType() == typeof(LivingPollen) == true && cell.plant != null )
			{
				LivingPlant plant = cell.plant as LivingPlant;
				if( !plant.fertilized ) plant.Pollinate( particle.plantDefinition );
			}
			else
				if( this.today.weather.windStrength > particle.age || ( cell.plant != null && this.today.areas[areaIndex].allPlants.Length < this.noCheatingAboveNumberOfLifeForms ) ) {
					
				int newCellIndex = WorldArea.StepFromCellWithIndexInDirection( cellIndex, this.today.weather.windDirection );
					
				// In a sparse area, a particle that would drift off the grid is left in its
				// current cell (keep false) instead of being removed.
				if( this.today.areas[areaIndex].allPlants.Length < this.noCheatingAboveNumberOfLifeForms && newCellIndex == -1) keep = false;
				
				// The particle is added to the next cell here and removed from the old cell at the
				// bottom of the loop.
				if( newCellIndex != -1 )
				{
					this.today.areas[areaIndex].cells[newCellIndex].AddParticle(particle);
					particle.age++;
				}
				
			}
			else
			if( particle.GetType() == typeof(LivingFruit) == true && cell.plant == null )
			{
				PlantDefinition parentDefinition = particle.plantDefinition;
				
				if( this.evolution && UnityEngine.Random.value < this.chanceForMutation )
					plantMutator.MutatePlantDefinition( parentDefinition );
				
				// The seedling is counted in its species before the softness check, so one that
				// cannot root is counted and then subtracted again by RegisterPlantDeathCause.
				SpeciesDefinition belongingSpecies = PlantBelongsToSpecies( parentDefinition, false );
				belongingSpecies.CountLifeForm(false);
				
				RegisterSpeciesInArea( belongingSpecies, areaIndex );
				
				LivingPlant newPlant = new LivingPlant( parentDefinition, cell.windStrength, cell.temperature, cell.shallowGroundWater, cell.deepGroundWater, this.today.areas[areaIndex].sunLightFactor, false );
				
				// The plant only occupies the cell if it can survive the ground's softness;
				// otherwise its location is logged for display.
				if( new PlantStatsCalculator().PlantCanSurviveAtGroundSoftness(parentDefinition, cell.softness ) == true )
				{
					newPlant.useSexualReproduction = this.sexualReproduction;
					newPlant.FillStats();
					
					cell.plant = newPlant;
				}
				else {
					this.areaAndCellIndexOfPlantsRecentlyDiedFromSoftness.Push(new Vector2(areaIndex, cellIndex));
					RegisterPlantDeathCause( newPlant.definition, newPlant.manuallyAdded, DeathCause.GroundTooHard, false );
				}
			}
			else
				RegisterPlantDeathCause( particle.plantDefinition, false, DeathCause.NotEnoughSpace, true );
			
			
			
			// keep is false only in the sparse-area edge case above.
			if( keep ) cell.RemoveParticle(particle);
			listUpdateNeeded = true;
			particleIndex++;
		}
	}
	
	/// <summary>
	/// Walks allAnimals with animalIndex kept parallel to cellIndicesOfAnimals. Each non-eaten
	/// animal does at most one of: die, finish eating, cry, give birth, or decide and move.
	/// </summary>
	public void  LetAllAnimalsInAreaLiveADay(int areaIndex)
	{
		int cellIndex = 0;
		int beginEndCell;
		WorldCell preyCell = null, adjacentEmptyCell = null;
		
		int animalIndex = 0;
		
		Travel travelReference = null;
		
		LivingPlant targetPlant = null;
		LivingAnimal prey = null;
		
		// Animals eaten earlier the same day are skipped, but their index still advances to keep
		// the parallel arrays aligned.
		foreach( LivingAnimal animal in this.today.areas[areaIndex].allAnimals )
		   if( animal.eaten ) animalIndex++;
		   else
		{
			animal.LiveADay();
			
			cellIndex = this.today.areas[areaIndex].cellIndicesOfAnimals[animalIndex];
			
			preyCell = this.today.areas[areaIndex].cells[cellIndex];
			
			// Dying animals are removed and always recorded as having had nothing to eat.
			if( animal.dying )
			{
				preyCell.animal = null;
				listUpdateNeeded = true;
				
				RegisterAnimalDeathCause( animal.definition, animal.manuallyAdded, DeathCause.NothingToEat );
				
				animalIndex++;
				continue;
			}
			
			
			
			// The eating flag was set by Eat on an earlier day; the food is consumed now and the
			// flag is cleared.
			if( animal.eating )
			{
				
				if( animal.eatsPlants )
				{
					targetPlant = preyCell.plant as LivingPlant;
					
					if(targetPlant != null)
					{
						RegisterPlantDeathCause( targetPlant.definition, targetPlant.manuallyAdded, DeathCause.Eaten, false );
						
						preyCell.plant = null;
						listUpdateNeeded = true;
					}
				}
				else if( animal.eatsMeat )
				{
					// A meat eater takes the first neighbouring animal of another species, checked
					// in WindDirection order; the prey is flagged as eaten so the loop skips it.
					beginEndCell = this.PreyAvailableInCell( areaIndex, cellIndex );

					if( beginEndCell != -1 )
					{
						preyCell = this.today.areas[areaIndex].cells[beginEndCell];
						
						prey = preyCell.animal as LivingAnimal;
						prey.eaten = true;
						
						this.RegisterAnimalDeathCause( prey.definition, prey.manuallyAdded, DeathCause.Eaten );
						
						Debug.Log(beginEndCell + " got eaten");
						preyCell.animal = null;
						listUpdateNeeded = true;
					}
				}

				
				animal.eating = false;
				
			
			} else if ( animal.crying )
				{
					Hashtable sounds = this.today.sounds[areaIndex] as Hashtable;
					sounds[cellIndex] = animal.crySound.Clone();
					this.today.sounds[areaIndex] = sounds;
					
					animal.crying = false;
				} else if ( animal.pregnant ) {
					// Birth needs an adjacent cell without an animal. If there is none, nothing is
					// born this day.
					adjacentEmptyCell = this.today.areas[areaIndex].FindCellWithNoAnimalsAdjacentToCellWithIndex(cellIndex);
					
					if( adjacentEmptyCell != null )
					{
						LivingAnimal newAnimal = animal.GiveBirth();
					
						// Stats are recomputed only after a mutation, since the definition
						// changed.
						if( this.evolution && UnityEngine.Random.value < this.chanceForMutation ) 
						{
							animalMutator.MutateAnimalDefinition( newAnimal.definition );
							newAnimal.UpdateStats();
						}
	
						SpeciesDefinition belongingSpecies = AnimalBelongsToSpecies( newAnimal.definition, false );
						
						adjacentEmptyCell.animal = newAnimal;
						belongingSpecies.CountLifeForm(false);
					}
				
					
					listUpdateNeeded = true;
				}
				else
				{
					// Picks an instinct, then advances or starts a travel. When a travel
					// completes, cellIndex switches to the arrival cell, so eating is judged from
					// there.
					this.UpdateCurrentlyActiveInstinctForAnimal( animal, areaIndex, cellIndex );
					
					int interestedCellIndex = this.ManageTravelsForAnimal( animal, areaIndex, cellIndex );
					
					WorldCell interestedCell = null;
					
					if( interestedCellIndex != -1 )
					{
						cellIndex = interestedCellIndex;
						interestedCell = this.today.areas[areaIndex].cells[interestedCellIndex];
					}
					
					if(animal.actionIsInstinctivelyPrioritized && animal.lastInstinctAction == InstinctAction.Cry)
					{
						animal.Cry();
					}
					else if( interestedCell != null && animal.canEat == true)
						if( animal.eatsPlants && interestedCell.plant != null ) 
						{
							LivingPlant targetPlantLocal = (LivingPlant)interestedCell.plant;
							if( !targetPlantLocal.definition.bark || targetPlantLocal.medianBodyPartHeight <= animal.highestMouthHeight )
								animal.Eat(false);
						}
						else if( animal.eatsMeat)
						{
							beginEndCell = this.PreyAvailableInCell( areaIndex, interestedCellIndex );
							
							if( beginEndCell != -1 )
							{
								animal.Eat( true );
								
								// The eating direction points from the arrival cell toward the
								// prey's cell.
								animal.eatDirection = Travel.FigureOutTravelDirectionFromCellIndices( interestedCellIndex, beginEndCell );
								
								if( this.animalGetsEatenCallBack != null )
									this.animalGetsEatenCallBack.Call( new object[0] );
							}
						}
				}
			animalIndex++;
		}
		
	}
	
	/// <summary>
	/// Travels are indexed per area both by source cell and by goal cell, so no two travels can
	/// claim the same goal. It returns the goal cell when a travel completes successfully, and -1
	/// otherwise, including on the day a travel starts.
	/// </summary>
	public int ManageTravelsForAnimal( LivingAnimal animal, int areaIndex, int cellIndex )
	{
		Hashtable travelsBySource = this.today.travelsPerAreaBySource[areaIndex] as Hashtable;
		Hashtable travelsByGoal     = this.today.travelsPerAreaByGoal[areaIndex]   as Hashtable;
		
		Hashtable sources = this.today.sourcesOfArrivalsAtCellIndices[areaIndex]     as Hashtable;
		
		Travel travelRef = (travelsBySource[cellIndex] as Travel);
		
		if( travelRef == null )
		{
			// Only animals that can walk and whose last instinct was to approach or flee start a
			// travel.
			if(animal.canWalk)
			if( animal.lastInstinctAction == InstinctAction.GoTowards || animal.lastInstinctAction == InstinctAction.GoAwayFrom )
			{
					
				int targetCellIndex = -1;
					
					// A single step toward the cell of interest if there is one; otherwise a
					// single step in a random direction.
					if( animal.instinctivelyInterestedInCellWithIndex != -1 )
						targetCellIndex = WorldArea.MoveInDirectionOfCell( cellIndex, animal.instinctivelyInterestedInCellWithIndex, 1, false );
					else {
						WindDirection randomDirection = WorldArea.GetRandomWindDirection();
						
						targetCellIndex = WorldArea.StepFromCellWithIndexInDirection( cellIndex, randomDirection );
					}
					
					// The goal must be on the grid, free of animals, and not already claimed as
					// another travel's goal.
					if( targetCellIndex != -1 && this.today.areas[areaIndex].cells[ targetCellIndex ].animal == null )
						if( travelsByGoal[targetCellIndex] == null  )
				{
					travelRef = new Travel( animal, cellIndex, targetCellIndex );
					
					travelsBySource[cellIndex] = travelRef;
					travelsByGoal[targetCellIndex] = travelRef;
					
					this.today.travelsPerAreaBySource[areaIndex] = travelsBySource;
					this.today.travelsPerAreaByGoal[areaIndex] = travelsByGoal;
				}
			}
			
			return -1;
		}
		else if( travelRef.progress >= 1 )
		{
			travelRef.currentDuration++;
			travelRef.finished = true;
			
			int endCell = travelRef.goalCellIndex;
		
			if( this.today.areas[areaIndex].cells[travelRef.goalCellIndex].animal == null )
			{
				this.today.areas[areaIndex].cells[travelRef.goalCellIndex].animal = animal;
				this.today.areas[areaIndex].cells[cellIndex].animal = null;
				
				sources[travelRef.goalCellIndex] = cellIndex;
			}
			else
				endCell = -1;
			
			travelsBySource.Remove(cellIndex);
			travelsByGoal.Remove(travelRef.goalCellIndex);

			this.today.travelsPerAreaBySource[areaIndex] = travelsBySource;
			this.today.travelsPerAreaByGoal[areaIndex] = travelsByGoal;
			this.today.sourcesOfArrivalsAtCellIndices[areaIndex] = sources;
			
			// Arriving at the cell of interest clears the interest and the priority, so instincts
			// are chosen afresh next day.
			if( animal.instinctivelyInterestedInCellWithIndex == endCell )
			{
				animal.instinctivelyInterestedInCellWithIndex = -1;
				animal.actionIsInstinctivelyPrioritized = false;
			}
			
			listUpdateNeeded = true;
			
			return endCell;
		}
		else
		{
			travelRef.currentDuration++;
			travelRef.Progress();
			
			return -1;
		}
	}
	
	/// <summary>
	/// A prioritized instinct is kept until something clears it. Otherwise the instincts are tried
	/// in definition order: for a hearing instinct, echoes are checked first, then plants, then
	/// animals, and the first match wins.
	/// </summary>
	public void  UpdateCurrentlyActiveInstinctForAnimal( LivingAnimal animal, int areaIndex, int cellIndex )
	{
	    if( animal.actionIsInstinctivelyPrioritized ) return;
		
		int instinctIndex = 0;
		int indexOfRelevantCell = 0;

		animal.indexOfCurrentlyActiveInstinct = -1;
		animal.instinctivelyInterestedInCellWithIndex = -1;

		InstinctDefinition instinctMatch = null;
		
		float closestDistance = 0;
		float furthestDistance = 0;
		float distanceOfInstinctMatch;
		
		bool  mayCry = true;
		
		// Cry cooldown: at age 12 with a last cry at age 9 and a 5-day gap, 12 - 9 = 3 < 5, so Cry
		// instincts are skipped.
		if( animal.ageAtLastCry != -1 )
			if( animal.age - animal.ageAtLastCry < this.numberOfDaysBetweenCry )
				mayCry = false;
		
		foreach( InstinctDefinition instinct in animal.definition.instincts)
		{
			if( mayCry == false &&  instinct.action == InstinctAction.Cry ) { instinctIndex++; continue; }
			
			if( instinct.conditionSense == InstinctConditionSense.See )
			{
				closestDistance = animal.closestSeeingDistance;
				furthestDistance = animal.furthestSeeingDistance;
			}
			else if( instinct.conditionSense == InstinctConditionSense.Hear )
			{
				closestDistance = animal.closestHearingDistance;
				furthestDistance = animal.furthestHearingDistance;
				
				// An echo match is always prioritized, whatever its action.
				indexOfRelevantCell = this.InstinctActivatesBasedOnEchosAtCell( instinct, this.today.echos[areaIndex] as Hashtable, cellIndex, new Vector2(closestDistance, furthestDistance) );
				
				if(indexOfRelevantCell != -1)
				{
					animal.indexOfCurrentlyActiveInstinct = instinctIndex;
					animal.actionIsInstinctivelyPrioritized = true;
					
					instinctMatch = instinct;
					break;
				}
			}
			
			indexOfRelevantCell = this.InstinctActivatesBasedOnOrganismInCell( instinct, this.today.areas[areaIndex].allPlants, this.today.areas[areaIndex].cellIndicesOfPlants, cellIndex, new Vector2(closestDistance, furthestDistance) );
			
			if(indexOfRelevantCell != -1)
			{
				animal.indexOfCurrentlyActiveInstinct = instinctIndex;
				// Matches on organisms are prioritized unless the action is GoTowards.
				animal.actionIsInstinctivelyPrioritized = (instinct.action != InstinctAction.GoTowards) ? true : false;
				
				instinctMatch = instinct;
				break;
			}
			
			indexOfRelevantCell = this.InstinctActivatesBasedOnOrganismInCell( instinct, this.today.areas[areaIndex].allAnimals, this.today.areas[areaIndex].cellIndicesOfAnimals, cellIndex, new Vector2(closestDistance, furthestDistance) );
			
			if(indexOfRelevantCell != -1)
			{
				animal.indexOfCurrentlyActiveInstinct = instinctIndex;
				animal.actionIsInstinctivelyPrioritized = (instinct.action != InstinctAction.GoTowards) ? true : false;;
				
				instinctMatch = instinct;
				break;
			}
			
			instinctIndex++;
		}
		
		if( animal.indexOfCurrentlyActiveInstinct != -1 )
		{
			animal.lastInstinctAction = instinctMatch.action;
			
			if(indexOfRelevantCell == cellIndex) animal.indexOfCurrentlyActiveInstinct = -1; //The organism that activated the instinct is standing on it.
			else if( instinctMatch.action == InstinctAction.GoTowards )
				animal.instinctivelyInterestedInCellWithIndex = indexOfRelevantCell;
			else if( instinctMatch.action == InstinctAction.GoAwayFrom)
				animal.instinctivelyInterestedInCellWithIndex = WorldArea.FindGoalOppositeToCell( cellIndex, indexOfRelevantCell, 5);
		}
	}
	
	/// <summary>
	/// Returns the cell of the nearest matching echo, or -1. Effective distance is the cell
	/// distance minus the loudness, clamped at 0, and it must lie within the sensing range. For
	/// example, distance 6 with loudness 2 gives 4, which is accepted for a range of 1 to 5. Echoes
	/// from the animal's own cell are ignored, and on ties the first found is kept.
	/// </summary>
	public int InstinctActivatesBasedOnEchosAtCell( InstinctDefinition instinct, Hashtable echos, int cellIndex, Vector2 sensingRange )
	{
		float closestDistance = sensingRange.x;
		float furthestDistance = sensingRange.y;
		
		float distance;
		float distanceToOriginOfSound = -1;
		
		float distanceOfMatch;
		
		int worthyCellIndex = -1;
		
		SoundDefinition sound = null;
		
		int atCellIndex;
		
		foreach(DictionaryEntry entry in echos)
		{
			
			sound = entry.Value as SoundDefinition;
			atCellIndex = RuntimeServices.UnboxInt32( entry.Key );
			

			if( atCellIndex == cellIndex ) continue;
			
			if (  InstinctDefinition.SoundMatchesInstinctTrigger( instinct, sound, this.flexibilityInterval ) )
			{
				
				distance = WorldArea.DistanceBetweenTwoCells( atCellIndex, cellIndex );
				
					distanceOfMatch = distance - sound.loudness;
					if( distanceOfMatch < 0 ) distanceOfMatch = 0; // your ear is on top of me!
					
					if( distanceOfMatch > furthestDistance || distanceOfMatch < closestDistance ) continue;
					
					if( distanceToOriginOfSound == -1 || distanceOfMatch < distanceToOriginOfSound )
					{
						distanceToOriginOfSound = distanceOfMatch;
						worthyCellIndex = atCellIndex;
					}
			}
		}
		
		return worthyCellIndex;
	}
	
	/// <summary>
	/// allOrganisms and organismIndices run in parallel. Animals in the queried cell are skipped,
	/// but plants there can match. The range check uses the effective distance (minus step-sound
	/// loudness for hearing), while the nearest choice compares raw cell distances.
	/// </summary>
	public int InstinctActivatesBasedOnOrganismInCell( InstinctDefinition instinct, LifeForm[] allOrganisms, int[] organismIndices, int cellIndex, Vector2 sensingRange)
	{
		float closestDistance = sensingRange.x;
		float furthestDistance = sensingRange.y;
		
		float distance;
		float distanceToOriginOfSound = -1;
		
		int worthyCellIndex = -1;
		
		float distanceOfMatch = 0;
		
		int organismIndex = 0;
		
		LivingPlant plant = null;
		LivingAnimal animal = null;
		
		OrganismDefinition organism = null;
		
		foreach(LifeForm organismToCheck in allOrganisms)
		{
			if( organismToCheck.GetType() == typeof(LivingPlant) )
			{
				plant = organismToCheck as LivingPlant;
				organism = plant.definition;
			}
			else {
				animal = organismToCheck as LivingAnimal;
				organism = animal.definition;
				
				if( cellIndex == organismIndices[organismIndex]) { organismIndex++; continue; }
			}
			
			
				if (  InstinctDefinition.OrganismMatchesInstinctTrigger( instinct, organism, this.flexibilityInterval ) ) {
					
					distance = WorldArea.DistanceBetweenTwoCells( organismIndices[organismIndex], cellIndex );
					
					if( instinct.conditionSense == InstinctConditionSense.See ) distanceOfMatch = distance;
					
					else if( instinct.conditionSense == InstinctConditionSense.Hear )
					{
						distanceOfMatch = distance - organismToCheck.stepSound.loudness;
						if(distanceOfMatch < 0) distanceOfMatch = 0; // your ear is on top of me!
					}
					
					if( distanceOfMatch > furthestDistance || distanceOfMatch < closestDistance ) { organismIndex++; continue; }
					
					if( distanceToOriginOfSound == -1 || distance < distanceToOriginOfSound )
					{
						worthyCellIndex = organismIndices[organismIndex];
						distanceToOriginOfSound = distance;
					}
				}
			
			organismIndex++;
		}
		
		return worthyCellIndex;
	}
	
	/// <summary>
	/// The damage and softness lists are cleared afterwards, so locations from skipped days are
	/// never reported.
	/// </summary>
	public void  JumpAhead(int numberOfDays)
	{
		int passedDay = 0;
		
		for(; passedDay < numberOfDays; passedDay++)
			this.LiveADay();
		
		areaAndCellIndexOfPlantsRecentlyDiedFromSoftness = new Array();
		areaAndCellIndexOfPlantsRecentlyDamagedByHighTemperature = new Array();
		areaAndCellIndexOfPlantsRecentlyDamagedByLowTemperature = new Array();
		areaAndCellIndexOfPlantsRecentlyDamagedByWind = new Array();
	}
	
	/// <summary>
	/// Falls back to today when line holds a single state.
	/// </summary>
	public WorldState  GetYesterday()
	{
		WorldState yesterday = line.Count > 1 ? line[line.Count-2] as WorldState : null;
		return yesterday != null ? yesterday : this.today;
	}
	
	/// <summary>
	/// Returns false only for an invalid area. Cell indices outside 0 to 99 are replaced by 55, and
	/// the method returns true even when the ground is too hard for the plant.
	/// </summary>
	public bool  ManuallyAddPlantToLocation( PlantDefinition plant, int areaIndex, int cellIndex )
	{
		if( areaIndex < 0 || areaIndex >= this.today.areas.Length ) return  false;
			
		if(cellIndex < 0 || cellIndex > 99) cellIndex = 55;
		
		WorldCell cell = this.today.areas[areaIndex].cells[cellIndex];
		
		// The previous occupant is subtracted from its species only when the new plant can survive
		// there, because only then is it replaced.
		if( cell.plant != null && new PlantStatsCalculator().PlantCanSurviveAtGroundSoftness(plant, cell.softness) == true )
		{
			LivingPlant oldPlant = (LivingPlant)cell.plant;
			PlantBelongsToSpecies( oldPlant.definition, oldPlant.manuallyAdded ).SubtractLifeForm(oldPlant.manuallyAdded);
			
		}
		
		LivingPlant newPlant = new LivingPlant( plant, cell.windStrength, cell.temperature, cell.shallowGroundWater, cell.deepGroundWater, this.today.areas[areaIndex].sunLightFactor, false);
		
		
		newPlant.manuallyAdded = true;
		
		if( new PlantStatsCalculator().PlantCanSurviveAtGroundSoftness(plant, cell.softness) == true )
		{
			newPlant.useSexualReproduction = this.sexualReproduction;
			newPlant.FillStats();
			
			cell.plant = newPlant;
			
			// Lists are rebuilt immediately because this runs outside LiveADay.
			this.today.areas[areaIndex].UpdateLists();
			
			
			SpeciesDefinition belongingSpecies = PlantBelongsToSpecies( plant, true );
			belongingSpecies.CountLifeForm(true);
		}
		else
			this.areaAndCellIndexOfPlantsRecentlyDiedFromSoftness.Push(new Vector2(areaIndex, cellIndex));
		
		return true;
	}
	
	/// <summary>
	/// Any animal already in the cell is replaced and subtracted from its species; the area lists
	/// are rebuilt right away.
	/// </summary>
	public bool  ManuallyAddAnimalToLocation( AnimalDefinition animal, int areaIndex, int cellIndex )
	{
		if( areaIndex < 0 || areaIndex >= this.today.areas.Length ) return  false;
			
		if(cellIndex < 0 || cellIndex > 99) cellIndex = 55;
		
		WorldCell cell = this.today.areas[areaIndex].cells[cellIndex];
		
		if( cell.animal != null )
		{
			LivingAnimal oldAnimal = (LivingAnimal)cell.animal;
			AnimalBelongsToSpecies( oldAnimal.definition, oldAnimal.manuallyAdded ).SubtractLifeForm(oldAnimal.manuallyAdded);
		}
		
		LivingAnimal newAnimal = new LivingAnimal( animal, false );
		
		newAnimal.manuallyAdded = true;
		
		cell.animal = newAnimal;
		this.today.areas[areaIndex].UpdateLists();
		
		SpeciesDefinition belongingSpecies = AnimalBelongsToSpecies( animal, true );

		belongingSpecies.CountLifeForm(true);
		return true;
	}
	
	/// <summary>
	/// First looks up the minified description in a cache of species indices shared with animals.
	/// On a miss, it takes the example organism with the highest similarity; ties keep the earlier
	/// species. For example, scores of 0.95 and 0.98 against a 0.97 threshold pick the second
	/// species. With no species, or no score of at least 0.97, a new species is appended and its
	/// index is cached.
	/// </summary>
	public SpeciesDefinition  PlantBelongsToSpecies( PlantDefinition plant, bool plantIsManuallyAdded )
	{
		string minifiedDescription = plant.CreateMinifiedDescription();
		
		if( today.speciesIndexPerMinifiedDescription[minifiedDescription] != null )
			return today.allPlantSpecies[ RuntimeServices.UnboxInt32( today.speciesIndexPerMinifiedDescription[minifiedDescription] ) ] as SpeciesDefinition;
		
		PlantComparator comparator = new  PlantComparator();
		
		float maximumSimilarity = 0;
		
		SpeciesDefinition closestSpecies = null;
		
		int speciesIndex = 0;
		
		float similarity = 0;
		
		int index = 0;
		
		foreach( SpeciesDefinition species in today.allPlantSpecies )
		{
			similarity = comparator.Compare( plant, species.exampleOrganism as PlantDefinition );
			
			if(similarity > maximumSimilarity) {
				
				maximumSimilarity = similarity;
				closestSpecies = species;
				speciesIndex = index;
			}
			
			index++;
		}
		
		if( maximumSimilarity < this.minimumSimilarityToBelongToSpecies )
		{
			string speciesName = this.nextSpeciesName;
			
			if( speciesName == string.Empty ) speciesName = this.plantSpeciesNameGenerator.GenerateName(plant);
			else this.nextSpeciesName = string.Empty;
			
			// The new species records line.Count as the day it emerged.
			closestSpecies = new SpeciesDefinition( plant, speciesName, line.Count );
			
			speciesIndex = index;
			
			today.allPlantSpecies.Push(closestSpecies);
			closestSpecies.manuallyAdded = plantIsManuallyAdded;
		}
		
		today.speciesIndexPerMinifiedDescription[minifiedDescription] = speciesIndex;
		
		return closestSpecies;
	}
	
	/// <summary>
	/// Same lookup and creation as for plants, but against the animal species list; here the name
	/// generator takes no argument.
	/// </summary>
	public SpeciesDefinition  AnimalBelongsToSpecies( AnimalDefinition animal, bool animalIsManuallyAdded )
	{
		string minifiedDescription = animal.CreateMinifiedDescription();
		
		if( today.speciesIndexPerMinifiedDescription[minifiedDescription] != null )
			return today.allAnimalSpecies[ RuntimeServices.UnboxInt32( today.speciesIndexPerMinifiedDescription[minifiedDescription] ) ] as SpeciesDefinition;
		
		AnimalComparator comparator = new AnimalComparator();
		
		float maximumSimilarity = 0;
		
		SpeciesDefinition closestSpecies = null;
		
		int speciesIndex = 0;
		
		float similarity = 0;
		
		int index = 0;
		
		foreach( SpeciesDefinition species in today.allAnimalSpecies )
		{
			
			similarity = comparator.Compare( animal, species.exampleOrganism as AnimalDefinition );
			if(similarity > maximumSimilarity) {
				
				maximumSimilarity = similarity;
				closestSpecies = species;
				speciesIndex = index;
			}
			
			index++;
		}
		
		if( maximumSimilarity < this.minimumSimilarityToBelongToSpecies )
		{
			string speciesName = this.nextSpeciesName;
			
			if( speciesName == string.Empty ) speciesName = this.animalSpeciesNameGenerator.GenerateName();
			else this.nextSpeciesName = string.Empty;
			
			closestSpecies = new SpeciesDefinition( animal, speciesName, line.Count );
			
			speciesIndex = index;
			
			today.allAnimalSpecies.Push(closestSpecies);
			closestSpecies.manuallyAdded = animalIsManuallyAdded;
		}
					
		today.speciesIndexPerMinifiedDescription[minifiedDescription] = speciesIndex;
		
		return closestSpecies;
	}
	
	/// <summary>
	/// Finds the species by reference in the plant species list; if it is not found, the method
	/// does nothing. Otherwise it adds the species index to the area's index list once.
	/// </summary>
	public void  RegisterSpeciesInArea( SpeciesDefinition species, int areaIndex )
	{
		int indexOfSpecies = -1;
		
		int index = 0;
		
		SpeciesDefinition s;
		
		foreach( object s_O in this.today.allPlantSpecies )
		{
			s = s_O as SpeciesDefinition;
			
			if( species == s )
			{
				indexOfSpecies = index;
				break;
			}
			
			index++;
		}
		
		if(indexOfSpecies == -1) return;
		
		if( !this.today.allIndicesOfSpeciesPerArea.ContainsKey(areaIndex) )
			this.today.allIndicesOfSpeciesPerArea[areaIndex] =  new Array();
		
		bool  alreadyThere = false;
		
		foreach( int index_O in this.today.allIndicesOfSpeciesPerArea[areaIndex] as Array )
		{
			index = index_O;
			
			if( index == indexOfSpecies )
			{
				alreadyThere = true;
				break;
			}
		}
		
		if( !alreadyThere ) {
		Array temp = this.today.allIndicesOfSpeciesPerArea[areaIndex] as Array;
		temp.Push(indexOfSpecies);
		}
	}
	
	/// <summary>
	/// Samples 10 points over the last 50 days per species. With fewer than 10 points the species
	/// counts as just emerged; otherwise the status is set from the oldest point and the newest
	/// point.
	/// </summary>
	public void  RefreshSpeciesStatuses()
	{
		int[] demographicalData = null;
		SpeciesDefinition species = null;
		
		for(int speciesIndex = 0; speciesIndex < this.today.GetAllSpecies().Length; speciesIndex++)
		{
			demographicalData = this.GetDemographicalDataForSpeciesWithIndex(speciesIndex, 10, 50);
			species = this.today.GetAllSpecies()[speciesIndex];
			
			if(demographicalData.Length < 10)
				species.status = SpeciesStatus.JustEmerged;
			else
				SpeciesDefinition.UpdateStatusBasedOnNumbersOfLivingOrganisms(species, demographicalData[0], demographicalData[9]);
				
				
		}
	}
	
	/// <summary>
	/// The step is round(scope / points); 50 / 10 gives 5. Starting at the newest state, it takes
	/// one point every step backwards, averaged around that day when the step exceeds 1. It stops
	/// early at the start of line or at a state that lacks the species index, and it returns the
	/// points oldest first. With 100 states, the days sampled are 99, 94, ..., 54.
	/// </summary>
	public int[] GetDemographicalDataForSpeciesWithIndex( int speciesIndex, int numberOfDataPoints, int scope )
	{
		if(scope < numberOfDataPoints)
			Debug.LogWarning("Having a scope samller than the number of datapoints will produce twisted results");
		
		int intervalSize = (int)Mathf.Round( (scope*1.0f)/(numberOfDataPoints*1.0f) );
		
		int timeIndex = this.line.Count-1;
		int dataCount = 0;
		
		Array demographicalData = new Array();
		
		WorldState state = null;
		SpeciesDefinition species = null;
		while(dataCount < numberOfDataPoints)
		{
		    if(timeIndex < 0){
		        break;
		    }
		    state = line[timeIndex] as WorldState;
			if(speciesIndex > state.GetAllSpecies().Length - 1)
			{
				break;
			}
			species = state.GetAllSpecies()[speciesIndex];
			if(intervalSize == 1) demographicalData.Push( species.numberOfLivingOrganisms );
			else
				demographicalData.Push( this.GetAveragedDemographicalDataForSpeciesAroundTime(speciesIndex, timeIndex, intervalSize ) );
			
			dataCount++;
			timeIndex -= intervalSize;
		}
		
		int[] data = demographicalData.ToBuiltin(typeof(int)) as int[];
		System.Array.Reverse(data);
		return data;
	}
	
	public int GetAveragedDemographicalDataForSpeciesAroundTime( int speciesIndex, int time, int intervalSize )
	{
		// The window spans floor(interval / 2) on each side but excludes the end, so interval 5
		// around day 20 averages days 18 to 21. Days outside line or missing the species are
		// skipped, and an empty window gives 0.
		int beginTime = (int)(time - Mathf.Floor(intervalSize*0.5f));
		int endTime = (int)(time + Mathf.Floor(intervalSize*0.5f));
		
		int sum = 0;
		int dataPointCount = 0;
		
		WorldState state = null;
		SpeciesDefinition species = null;
		
		for(int index = beginTime; index != endTime; index++)
		{
			if(index < 0 || index >= this.line.Count) continue;
			state = line[index] as WorldState;
			
			if(speciesIndex >= state.GetAllSpecies().Length) continue;
			
			species = state.GetAllSpecies()[speciesIndex];
			
			sum += species.numberOfLivingOrganisms;
			dataPointCount++;
		}
		
		if(dataPointCount == 0) return 0;
		
		return  (int)Mathf.Round( (sum*1.0f)/(dataPointCount*1.0f) );
	}
	
	/// <summary>
	/// Returns positions in today's combined species list whose streak of non-extinct days is
	/// strictly greater than minimumAge.
	/// </summary>
	public int[] GetIndicesOfAllSpeciesWithAgeOfAtLeast( int minimumAge )
	{
		int speciesCount = this.line.Count;
		int species_i = 0;
		
		int dataCount = 0;
		
		Array gatheredIndices = new Array();
		
		int speciesIndex = 0;
		foreach (SpeciesDefinition species in today.GetAllSpecies())
		{
		    
			if( species.numberOfYearsNotExtinct > minimumAge )
				gatheredIndices.Push(speciesIndex);
			
			speciesIndex++;
		}

		return gatheredIndices.ToBuiltin(typeof(int)) as int[];
	}
	
	/// <summary>
	/// The kind of organism is taken from the species' example. Every matching plant or animal is
	/// cleared from its cell and recorded as exterminated. For each matching particle, the whole
	/// particle array of its cell is emptied. cellIndex here is a position in the area's lists, not
	/// a grid cell.
	/// </summary>
	public void  ExterminateSpecies( int indexOfSpeciesToExterminate)
	{
		SpeciesDefinition species = today.GetAllSpecies()[indexOfSpeciesToExterminate];
		
		bool  organismIsPlant = species.exampleOrganism.GetType() == typeof(PlantDefinition);
		
		SpeciesDefinition foundSpecies = null;
		
		int cellIndex = 0;
		
		
		int atCellIndex;
		
		foreach( WorldArea area in this.today.areas )
		{
			cellIndex = 0;
			
			if( organismIsPlant )
			{
				foreach( LivingPlant plant in area.allPlants )
				{

					foundSpecies = this.PlantBelongsToSpecies( plant.definition, false );
					
					if(foundSpecies == species)
					{
						atCellIndex = area.cellIndicesOfPlants[cellIndex];
						
						area.cells[atCellIndex].plant = null;
						
						RegisterPlantDeathCause( plant.definition, plant.manuallyAdded, DeathCause.Exterminated, false );
					}
					
					cellIndex++;
				}

				cellIndex = 0;
				
				foreach( LivingParticle particle in area.allParticles )
				{
					foundSpecies = this.PlantBelongsToSpecies( particle.plantDefinition, false );
					
					if(foundSpecies == species)
					{
						atCellIndex = area.cellIndicesOfParticles[cellIndex];
						
						area.cells[atCellIndex].particles = new Array().ToBuiltin(typeof(LivingParticle)) as LivingParticle[];
						
						RegisterPlantDeathCause( particle.plantDefinition, false, DeathCause.Exterminated, true );
					}
					
					cellIndex++;
				}
			}
			else
			{
				foreach( LivingAnimal animal in area.allAnimals )
				{
					foundSpecies = this.AnimalBelongsToSpecies( animal.definition, false );
					
					if(foundSpecies == species)
					{
						atCellIndex = area.cellIndicesOfAnimals[cellIndex];
						
						area.cells[atCellIndex].animal = null;
						
						RegisterAnimalDeathCause( animal.definition, animal.manuallyAdded, DeathCause.Exterminated );
					}
					
					cellIndex++;
				}
			}
		}
	}
	
	/// <summary>
	/// Only today's state is written into the "line" array; the Substring removes the trailing
	/// comma before the closing brackets.
	/// </summary>
	public string CreateJsonRepresentation()
	{
		string jsonRepresentation = "{\"evolution\":" + JSONTools.BoolToJSON( this.evolution ) + ",\"dayIndex\":" + this.dayIndex +",\"line\":[";
		
		jsonRepresentation += today.CreateJsonRepresentation() + ",";
		
		jsonRepresentation = jsonRepresentation.Substring(0, jsonRepresentation.Length-1) + "]}";
		
		return jsonRepresentation;
	}
	
	/// <summary>
	/// Each of these getters returns the collected locations and empties the list, so every
	/// location is reported once.
	/// </summary>
	public Vector2[] GetLocationsOfPlantRecentlyDiedFromSoftness()
	{
		Vector2[] cellIndices = areaAndCellIndexOfPlantsRecentlyDiedFromSoftness.ToBuiltin(typeof(Vector2)) as Vector2[];
		areaAndCellIndexOfPlantsRecentlyDiedFromSoftness = new Array();
		return cellIndices;
	}
	
	public Vector2[] GetLocationsOfPlantRecentlyDamagedByHighTemperature()
	{
		Vector2[] cellIndices = areaAndCellIndexOfPlantsRecentlyDamagedByHighTemperature.ToBuiltin(typeof(Vector2)) as Vector2[];
		areaAndCellIndexOfPlantsRecentlyDamagedByHighTemperature = new Array();
		return cellIndices;
	}
	
	public Vector2[] GetLocationsOfPlantRecentlyDamagedByLowTemperature()
	{
		Vector2[] cellIndices = areaAndCellIndexOfPlantsRecentlyDamagedByLowTemperature.ToBuiltin(typeof(Vector2)) as Vector2[];
		areaAndCellIndexOfPlantsRecentlyDamagedByLowTemperature = new Array();
		return cellIndices;
	}
	
	public Vector2[] GetLocationsOfPlantRecentlyDamagedByWind()
	{
		Vector2[] cellIndices = areaAndCellIndexOfPlantsRecentlyDamagedByWind.ToBuiltin(typeof(Vector2)) as Vector2[];
		areaAndCellIndexOfPlantsRecentlyDamagedByWind = new Array();
		return cellIndices;
	}
	
	/// <summary>
	/// Resolves, or creates, the species and reduces its count unless the dead thing was a
	/// particle. The cause is then appended to today's list for that species' position in the plant
	/// species list.
	/// </summary>
	public void RegisterPlantDeathCause( PlantDefinition definition, bool manuallyAdded, DeathCause deathCause, bool particle )
	{
		SpeciesDefinition affectedSpecies = this.PlantBelongsToSpecies( definition, false );
		if( !particle ) affectedSpecies.SubtractLifeForm( manuallyAdded );
		
		int speciesIndex = 0;
		foreach(object o in today.allPlantSpecies)
		{
			if(o == affectedSpecies) break;
			speciesIndex++;
		}
		
 		if( today.deathCausesPerPlantSpecies[speciesIndex] != null )
		{
			Array deathCauses = today.deathCausesPerPlantSpecies[speciesIndex] as Array;
			deathCauses.Push(deathCause);
			today.deathCausesPerPlantSpecies[speciesIndex] = deathCauses;
		}
		else
			today.deathCausesPerPlantSpecies[speciesIndex] = new Array( deathCause );
	}
	
	/// <summary>
	/// Same as for plants, except the animal species count is always reduced.
	/// </summary>
	public void RegisterAnimalDeathCause( AnimalDefinition definition, bool manuallyAdded, DeathCause deathCause )
	{
		SpeciesDefinition affectedSpecies = this.AnimalBelongsToSpecies( definition, false );
		affectedSpecies.SubtractLifeForm( manuallyAdded );
		
		int speciesIndex = 0;
		foreach(object o in today.allAnimalSpecies)
		{
			if(o == affectedSpecies) break;
			speciesIndex++;
		}
		
		if( today.deathCausesPerAnimalSpecies[speciesIndex] != null )
		{
			Array deathCauses = today.deathCausesPerAnimalSpecies[speciesIndex] as Array;
			deathCauses.Push(deathCause);
			today.deathCausesPerAnimalSpecies[speciesIndex] = deathCauses;
		}
		else
			today.deathCausesPerAnimalSpecies[speciesIndex] = new Array( deathCause );
	}
	
	/// <summary>
	/// Checks neighbours in WindDirection enum order and returns the first cell holding an animal
	/// of a different species than the one in the base cell, or -1.
	/// </summary>
	public int PreyAvailableInCell( int areaIndexOfBaseCell, int indexOfBaseCell)
	{
		SpeciesDefinition speciesOfBaseCell = today.GetSpeciesOfAnimalWithIndex(areaIndexOfBaseCell, indexOfBaseCell);
		
		int beginEndCell = -1;
		IEnumerator e = Enum.GetValues(typeof(WindDirection)).GetEnumerator();
		
		while(e.MoveNext())
		{
			WindDirection direction = (WindDirection)e.Current;
			beginEndCell = WorldArea.StepFromCellWithIndexInDirection( indexOfBaseCell, direction );
			
			if(beginEndCell != -1 && today.areas[areaIndexOfBaseCell].cells[beginEndCell].animal != null)
				if( today.GetSpeciesOfAnimalWithIndex(areaIndexOfBaseCell, beginEndCell) != speciesOfBaseCell )
				{
					return beginEndCell;
				}
		}
		
		return -1; 
	}
	
	/// <summary>
	/// The constructor leaves one empty state in line, padding then adds empty states until Count
	/// equals dayIndex, and the saved states follow. With dayIndex 40, that is 40 placeholders plus
	/// one loaded day. today becomes the last parsed state, or null if none were saved.
	/// </summary>
	static public TimeLine JsonFileToTimeLine( string filePath, ScenarioDefinition scenario, Hashtable bodyPartBundles, string bodyPartFolder )
	{		
		System.IO.StreamReader sr = new System.IO.StreamReader( filePath );
		
		string text = sr.ReadToEnd();
		sr.Close();
		
		SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(text);
		
		TimeLine timeLine = new TimeLine( new WorldArea[] {} );
		
		WorldState state = null;
		
		timeLine.evolution = JSONTools.JSONToBool(jsonObject["evolution"]);
		timeLine.dayIndex = UnityBuiltins.parseInt( (string)jsonObject["dayIndex"] );
		while(timeLine.dayIndex > timeLine.line.Count) timeLine.line.Push(new WorldState());
		
		Debug.Log(timeLine.dayIndex < timeLine.line.Count);
		
		foreach(object TimeObject in jsonObject["line"])
		{
			state = WorldState.JsonToWorldState( TimeObject as SimpleJSON.JSONClass, scenario, bodyPartBundles, bodyPartFolder );
			timeLine.line.Push( state );
		}
		
		timeLine.today = state;
		
		return timeLine;
	}
	
	/// <summary>
	/// Builds one area with filled cells and a single basic plant in cell 55. The plant has leaves
	/// on the north side of three stem parts, an ovule on the south side of the third, and a fruit
	/// made of two releasable parts.
	/// </summary>
	static public TimeLine CreateSimpleTimeLine()
	{
		PlantDefinition basicPlant = PlantDefinition.CreateSimplePlant();	
		
		basicPlant.rootCoverage = 6;	
		basicPlant.rootDepth = 6;
		
		LeafDefinition general_leaf = new LeafDefinition(0, "basicLeaf");
				
		basicPlant.stem[0].children[BranchPartSide.North] = general_leaf;
		basicPlant.stem[1].children[BranchPartSide.North] = general_leaf;
		basicPlant.stem[2].children[BranchPartSide.North] = general_leaf;
		
		OvuleDefinition ovule = new OvuleDefinition("basicOvule");
		
		basicPlant.stem[2].children[BranchPartSide.South] = ovule;
		
		ReleasablePartDefinition releasableOvuleDouble = new ReleasablePartDefinition(2);
		ReleasablePartDefinition releasableOvuleNPF = new ReleasablePartDefinition(3);
		
		FruitDefinition basicFruit = new FruitDefinition(3);
			basicFruit.parts = new ReleasablePartDefinition[]{ releasableOvuleDouble, releasableOvuleNPF };
			basicFruit.size = 2;

		basicPlant.fruit = basicFruit;
		
		LivingPlant trialPlant = new LivingPlant(basicPlant, 0, 0, 0, 0, 1.0f, false);
		
		TimeLine timeLine = new TimeLine( new WorldArea[] {new WorldArea()} );
		
		timeLine.today.areas[0].FillCells();
		timeLine.today.areas[0].cells[55].plant = trialPlant;
		timeLine.today.areas[0].UpdateLists();
		
		return timeLine;
	}
	
	public void  Main()
	{
	}
}
