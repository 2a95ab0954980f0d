/*
 * Bit flags recording whether the IR and visible images are initialised; combine them with bitwise
 * OR.
 */
using System;

namespace IRToolPro.WardenCanvasDef {
    [Flags]
    enum WardenCanvasFlags {
        none=0,
        irInited=0x01,
        visInited=0x02
    }
}
