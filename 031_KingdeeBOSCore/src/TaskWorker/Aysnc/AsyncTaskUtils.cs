/*
 * Maps async task records between the stored entity, whose Status is text, and the info object,
 * whose Status is an AsyncTaskStatus enum, and builds the entity for a new task. Convert on an
 * info writes the enum as its numeric text, and Convert on an entity parses that text back, so the
 * two round-trip. CreateAddEntity fills its defaults from the start info and the caller's context.
 */
using System;
using Kingdee.BOS;

namespace Kingdee.BOS.Core.TaskWorker.Aysnc
{
    public static class AsyncTaskUtils
    {
		public static AsyncTaskInfo Convert(this AsyncTaskEntity asyncTaskEntity)
		{
			// Ready is the fallback: a null, empty or unparseable Status string leaves the task
			// Ready.
			AsyncTaskStatus status = AsyncTaskStatus.Ready;
			if (!string.IsNullOrEmpty(asyncTaskEntity.Status))
			{
				// Enum.TryParse accepts both member names and numeric text, so the "2" written by
				// the reverse Convert parses back to the same member.
				if (Enum.TryParse<AsyncTaskStatus>(asyncTaskEntity.Status, out AsyncTaskStatus outvalue))
				{
					status = outvalue;
				}
			}
			return new AsyncTaskInfo
			{
				BussinessTag = asyncTaskEntity.BussinessTag,
				CreateId = asyncTaskEntity.CreateId,
				CreateTime = asyncTaskEntity.CreateTime,
				EndTime = asyncTaskEntity.EndTime,
				ErrorCode = asyncTaskEntity.ErrorCode,
				ExclusiveLockTag = asyncTaskEntity.ExclusiveLockTag,
				ModifierId = asyncTaskEntity.ModifierId,
				ModifyTime = asyncTaskEntity.ModifyTime,
				ResultDesc = asyncTaskEntity.ResultDesc,
				StartTime = asyncTaskEntity.StartTime,
				Status = status,
				TaskId = asyncTaskEntity.TaskId
			};
		}

		public static AsyncTaskEntity Convert(this AsyncTaskInfo asyncTaskInfo)
		{
			return new AsyncTaskEntity
			{
				BussinessTag = asyncTaskInfo.BussinessTag,
				CreateId = asyncTaskInfo.CreateId,
				CreateTime = asyncTaskInfo.CreateTime,
				EndTime = asyncTaskInfo.EndTime,
				ErrorCode = asyncTaskInfo.ErrorCode,
				ExclusiveLockTag = asyncTaskInfo.ExclusiveLockTag,
				ModifierId = asyncTaskInfo.ModifierId,
				ModifyTime = asyncTaskInfo.ModifyTime,
				ResultDesc = asyncTaskInfo.ResultDesc,
				StartTime = asyncTaskInfo.StartTime,
				Status = ((int)asyncTaskInfo.Status).ToString(),
				TaskId = asyncTaskInfo.TaskId
			};
		}

		public static AsyncTaskEntity CreateAddEntity(Context ctx, AsyncTaskStartInfo asyncTaskStartInfo)
		{
			// The id is a new Guid in its default 36-character form with its 4 dashes removed,
			// which leaves 32 hex characters. Missing create and modify times default to the local
			// now.
			AsyncTaskEntity entity = new AsyncTaskEntity()
			{
				BussinessTag = asyncTaskStartInfo.BussinessTag,
				CreateId = asyncTaskStartInfo.CreateId,
				CreateTime = asyncTaskStartInfo.CreateTime ?? DateTime.Now,
				ErrorCode = 0,
				ExclusiveLockTag = asyncTaskStartInfo.ExclusiveLockTag,
				ModifierId = asyncTaskStartInfo.ModifierId,
				ModifyTime = asyncTaskStartInfo.ModifyTime ?? DateTime.Now,
				ResultDesc = string.Empty,
				Status = 0.ToString(),
				TaskId = Guid.NewGuid().ToString().Replace("-", "")
			};
			// A context user id of 0 falls back to the administrator id, and that id then fills
			// only those creator and modifier ids that the start info left at 0.
			long userId = ctx.UserId;
			if (userId == 0)
			{
				userId = FormConst.AdministratorID;
			}
			if (entity.CreateId == 0)
			{
				entity.CreateId = userId;
			}
			if (entity.ModifierId == 0)
			{
				entity.ModifierId = userId;
			}
			return entity;
		}
	}

}
