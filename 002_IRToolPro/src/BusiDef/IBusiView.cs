/*
 * A business view that saves an alarm for a given time and returns an int result.
 */
using System;

namespace IRToolPro.BusiDef {
    public interface IBusiView {
        int SaveAlarm(DateTime dt);
    }
}
