/*
 * Base for project actions: it keeps the project both as the concrete ProjectDomain and as
 * IProjectDomain, and takes Services from it.
 */
using System;

using HostServices;

namespace ObroRel.Actions.Project
{
	public class ProjectAction : BaseAction, IProjectAction
	{
		/// <summary>
		/// Gets or sets the project.
		/// </summary>
		/// <value>The project.</value>
		public ProjectDomain Proj { get; set; }

        public IProjectDomain ProjDomain { get; set; }

		public ProjectAction(Guid operationId, ProjectDomain proj) : base (operationId)
		{
			Proj = proj;
            ProjDomain = proj;
		}

        /// <summary>
        /// Read through Proj, so an action built with a null project throws a
        /// NullReferenceException here until Proj is set.
        /// </summary>
        public override Services Services
        {
            get
            {
                return Proj.Services;
            }
        }
	}
}
