#pragma warning disable 1591

	[System.Serializable]
	public class MilestoneDefinition
	{
		//Name of milestone
		public string name;
		
		//Objectives of the milestone
		public ObjectiveDefinition[] objectives;
		
		//Features unlocked by completing the milestone
		public UnlockType[] unlocks;
		
		//Whether this milestone has already been completed
		public bool completed;
		
		// Short description of milestone
		public string description;
		
		//Marks milestone as completed
		public virtual void SetComplete()
		{
			// Every objective is also forced to met, so the count text shows required/required.
			completed = true;
			foreach(ObjectiveDefinition objective in objectives)
			{
				objective.currentlyMet = true;
			}
		}
		
		//Updates whether milestone is completed, returns whether it is newly completed
		public virtual bool UpdateWhetherCompleted()
		{
			// A completed milestone returns false, so "newly completed" is reported only once. An
			// empty objectives array completes on the first call.
			if(completed)
			{
				return false;
			}
			completed = true;
			foreach(ObjectiveDefinition objective in objectives)
			{
				if(!objective.currentlyMet)
				{
					completed = false;
					break;
				}
			}
                        
			return completed;
		}
	}
