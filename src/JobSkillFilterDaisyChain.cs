/// <summary>
/// Ring of job skills of the catalogue's job skill filter (-1 = all).
/// </summary>
public class JobSkillFilterDaisyChain : FilterDaisyChain<JobSkillFilterDaisyChain>
{
	public int JobSkillId { get; set; }

	protected override int ChainValue { get { return JobSkillId; } }
}
