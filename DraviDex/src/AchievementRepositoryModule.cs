/*
 * Registers the achievement repository with the kernel, filling it from a table. Create reads each
 * row through the column names in TableSettings into an AchievementData and saves it under its
 * Name.
 */
using System;
using BRARIMEX.Data;
using BRARIMEX.Data.Linq;
using UNinja;

public class AchievementRepositoryModule : UNinjaModule
{
	public UTable table;
	public TableSettings settings = new TableSettings();

    public override void Load()
    {
        // Because the binding is a singleton, Create builds and fills the repository once, on the
        // first request.
        Bind<IAchievementRepository>().ToMethod(Create).InSingletonScope();
    }

    public class TableSettings
    {
        /// <summary>
        /// These column names are public fields, so they can be changed to match the headers of a
        /// different table.
        /// </summary>
        public string name = "Name";
        public string level = "Level";
        public string action = "Action";
        public string target = "Target";
        public string required = "Required";
        public string reward = "Reward";

        public IAchievementData Read(Row line)
        {
            return new AchievementData
            {
                Name = line[name],
                Target = line[target],
                Level = line[level].As(0),
                Reward = line[reward].As(0),
                Required = line[required].As(int.MaxValue),
                Action = (AchievementAction)Enum.Parse(typeof(AchievementAction), line[action])
            };
        }
    }

    IAchievementRepository Create(Ninject.Activation.IContext context)
    {
        var repo = new AchievementRepository();
        // The table the module already holds is used when there is one; otherwise it is created
        // here.
        var tbl = table.Table ?? table.CreateTable();

        var achievements = tbl.AsEnumberable(line => settings.Read(line));

        foreach (var achievement in achievements)
        {
            repo.Save(achievement);
        }

        return repo;
    }
}
