/*
 * Stand-in for the PAC slot-module drivers: pac_i9017_15.dll, pac_i9014.dll, pac_i9017.dll,
 * pac_i9028.dll, pac_i9172.dll and pac_i8012W.dll. The Makefile builds this one file into each
 * of those names (ELF objects), so every wrapper's DllImport finds its functions through
 * LD_LIBRARY_PATH; each file keeps its own state.
 *
 * Slots 0-7 hold a module; any other slot gives -1 (ID error). Other codes, as 004's ErrorCode:
 * -3 bad channel (AI 0-15, 9028 and 9172 0-7), -4 bad gain/range code (0-7), -5 FIFO empty.
 * Library version, date and firmware versions are constants; 9014's jumper reads single-ended (0).
 * Range code g has full scale FS[g] below (the list in 004's comments).
 * AI input of channel ch in slot s is the fraction f = (s + 1) / 10 + ch / 100 of the range's
 * full scale: hex = round(f * 32767) (9172 bit mode 0: * 2047), float = hex * FS[g] / 32767.
 * Gain/offset (until 8012W sets them): gain 0x8000 (= 1.0), offset ch + g + 1 (ch 0 where a
 * call names no channel). Raw A/D and FIFO samples are (hex - offset) * 0x8000 / gain, so
 * calibrating them (raw * gain / 0x8000 + offset) gives the hex back; the offset is the range's
 * (ch 0), but the channel's for 9014 mA channels (range 4) and for 8012W.
 * Magic scan start fills the FIFO with 64 samples of the configured channel list; reads empty it.
 * An installed ISR is called from a thread while the FIFO holds the trigger level and ClearInt
 * has been called since its last call.
 * 9028: what is written is read back; the module WDT (timeout in ms) times out when not refreshed
 * in time, then AO reads give the safe values and the last output status is 1 until reset.
 * 9172: DI reads what DO wrote to the same slot/port/group (the DIO_ calls their own), AI of a
 * channel reads what AO last wrote to it (else the formula); 8 channels (4 differential).
 * The six files export the same names, so exported functions call only static ones here: a call
 * to an exported one could land in another loaded file's copy, with that file's state.
 */
#include <stdint.h>
#include <string.h>
#include <pthread.h>
#include <unistd.h>
#include <time.h>

#define VERSION 0x0105
#define DATE "2024-03-18"
#define FIFO_SIZE 4096
#define BAD(s) ((s) < 0 || (s) > 7)

typedef void (*isr_fn)(int32_t slot);

static const double FS[8] = { 0.1, 5, 10, 2, 20, 1, 0.5, 0.15 };
static int single[8];
static struct { uint16_t g; int16_t o; char set; } gos[2][8][16][8];
static int16_t fifo[8][FIFO_SIZE], scanCh[8][16], scanGain[8][16];
static int head[8], count[8], nScan[8], perCh[8];
static volatile isr_fn isr[8];
static volatile int trig[8], pend[8], running[8];

static int16_t hexOf(int s, int ch, int fsc) { return (int16_t)(((s + 1) / 10.0 + ch / 100.0) * fsc + 0.5); }

static void go(int tab, int s, int ch, int g, uint16_t *gv, int16_t *ov)
{
    *gv = gos[tab][s][ch & 15][g & 7].set ? gos[tab][s][ch & 15][g & 7].g : 0x8000;
    *ov = gos[tab][s][ch & 15][g & 7].set ? gos[tab][s][ch & 15][g & 7].o : (int16_t)(ch + g + 1);
}

static int16_t raw(int s, int ch, int och, int g)
{
    uint16_t gv; int16_t ov;
    go(0, s, och, g, &gv, &ov);
    return (int16_t)((hexOf(s, ch, 32767) - ov) * 0x8000 / (gv ? gv : 1));
}

static int16_t cal(int s, int ch, int g, int16_t r)
{
    uint16_t gv; int16_t ov;
    go(0, s, ch, g, &gv, &ov);
    return (int16_t)(r * gv / 0x8000 + ov);
}

static int16_t ai(int s, int ch, int g, float *f, int16_t *h)
{
    if (BAD(s)) return -1;
    if (ch < 0 || ch > 15) return -3;
    if (g < 0 || g > 7) return -4;
    int16_t x = hexOf(s, ch, 32767);
    if (f) *f = (float)(x * FS[g] / 32767);
    if (h) *h = x;
    return 0;
}

static void lib_date(unsigned char *d) { strcpy((char *)d, DATE); }

static int16_t scan_config(int s, int n, const int16_t *ch, const int16_t *g, int gain)
{
    if (BAD(s)) return -1;
    perCh[s] = ch == 0;
    nScan[s] = n < 0 ? 0 : n > 16 ? 16 : n;
    for (int i = 0; i < nScan[s]; i++)
    {
        scanCh[s][i] = ch ? ch[i] : i;
        scanGain[s][i] = g ? g[i] : gain;
    }
    return 0;
}

static int16_t scan_start(int s)
{
    if (BAD(s)) return -1;
    head[s] = count[s] = 0;
    for (int i = 0; nScan[s] > 0 && i < 64; i++)
    {
        int ch = scanCh[s][i % nScan[s]], g = scanGain[s][i % nScan[s]];
        fifo[s][i] = raw(s, ch, perCh[s] || g == 4 ? ch : 0, g);
    }
    count[s] = nScan[s] > 0 ? 64 : 0;
    return 0;
}

static int16_t fifo_read(int s, int16_t *d, int want, int *got)
{
    *got = 0;
    if (BAD(s)) return -1;
    if (count[s] == 0) return -5;
    while (*got < want && count[s] > 0)
    {
        d[(*got)++] = fifo[s][head[s]++];
        count[s]--;
    }
    return 0;
}

static void *isr_loop(void *p)
{
    int s = (int)(intptr_t)p;
    isr_fn f;
    while ((f = isr[s]) != 0)
    {
        if (!pend[s] && count[s] > 0 && count[s] >= trig[s])
        {
            pend[s] = 1;
            f(s);
        }
        usleep(1000);
    }
    running[s] = 0;
    return 0;
}

static int16_t isr_install(int s, isr_fn f, int level)
{
    pthread_t t;
    if (BAD(s)) return -1;
    trig[s] = level;
    pend[s] = 0;
    isr[s] = f;
    if (!running[s])
    {
        running[s] = 1;
        pthread_create(&t, 0, isr_loop, (void *)(intptr_t)s);
        pthread_detach(t);
    }
    return 0;
}

static int16_t isr_uninstall(int s) { if (BAD(s)) return -2; isr[s] = 0; return 0; }
static int16_t isr_clear(int s) { if (BAD(s)) return -1; pend[s] = 0; return 0; }

/* ---------------- pac_i9017 and pac_i9017_15 ---------------- */
#define I9017(P) \
int16_t P##_GetLibVersion(void) { return VERSION; } \
void P##_GetLibDate(unsigned char *d) { lib_date(d); } \
int16_t P##_GetFirmwareVersion(int32_t s, int16_t *fw) { if (BAD(s)) return -1; *fw = 0x0103; return 0; } \
int16_t P##_GetSingleEnd(int32_t s) { return BAD(s) ? -1 : single[s]; } \
void P##_SetSingleEnd(int32_t s, int32_t sel) { if (!BAD(s)) single[s] = sel; } \
int16_t P##_ReadGainOffset_Info(int32_t s, int32_t g, uint16_t *gv, int16_t *ov) \
{ if (BAD(s)) return -1; if (g < 0 || g > 7) return -4; go(0, s, 0, g, gv, ov); return 0; } \
int16_t P##_Init(int32_t s) { return BAD(s) ? -1 : 0; } \
int16_t P##_SetLED(int32_t s, uint32_t led) { return BAD(s) ? -1 : 0; } \
int16_t P##_ReadAI(int32_t s, int32_t ch, int32_t g, float *f) { return ai(s, ch, g, f, 0); } \
int16_t P##_ReadAIHex(int32_t s, int32_t ch, int32_t g, int16_t *h) { return ai(s, ch, g, 0, h); }
I9017(pac_i9017)
I9017(pac_i9017_15)

/* ---------------- pac_i9014 ---------------- */
int16_t pac_i9014_Init(int16_t s) { return BAD(s) ? -1 : 0; }
int16_t pac_i9014_GetLibVersion(void) { return VERSION; }
void pac_i9014_GetLibDate(unsigned char *d) { lib_date(d); }
int16_t pac_i9014_GetFirmwareVer_L1(int16_t s) { return BAD(s) ? -1 : 0x0101; }
int16_t pac_i9014_GetFirmwareVer_L2(int16_t s) { return BAD(s) ? -1 : 0x0102; }
int16_t pac_i9014_GetSingleEndJumper(int16_t s) { return BAD(s) ? -1 : 0; }
void pac_i9014_ReadGainOffset(int16_t s, int16_t g, uint16_t *gv, int16_t *ov) { if (!BAD(s)) go(0, s, 0, g, gv, ov); }
void pac_i9014_Read_mA_GainOffset(int16_t s, int16_t ch, uint16_t *gv, int16_t *ov) { if (!BAD(s)) go(0, s, ch, 4, gv, ov); }
int16_t pac_i9014_ReadAIHex(int16_t s, int16_t ch, int16_t g, int16_t *h) { return ai(s, ch, g, 0, h); }
int16_t pac_i9014_ReadAI(int16_t s, int16_t ch, int16_t g, float *f) { return ai(s, ch, g, f, 0); }
void pac_i9014_ClearFIFO(int16_t s) { if (!BAD(s)) head[s] = count[s] = 0; }
void pac_i9014_UnLockFIFO(int16_t s) { } /* the stand-in's FIFO never fills up, so it never locks */
void pac_i9014_ConfigMagicScan(int16_t s, int16_t *ch, int16_t *g, int16_t n, float rate, int16_t mode,
                               int16_t src, int16_t state, float *real)
{
    int ticks = rate > 0 ? (int)(100000 / rate) : 1; /* the rate in whole 10 us ticks */
    scan_config(s, n, ch, g, 0);
    *real = 100000.0f / (ticks < 1 ? 1 : ticks);
}
int16_t pac_i9014_StartMagicScan(int16_t s) { return scan_start(s); }
int16_t pac_i9014_StopMagicScan(int16_t s) { return BAD(s) ? -1 : 0; }
int16_t pac_i9014_ReadFIFO_BlockMode(int16_t s, int16_t *d, int32_t n, int32_t *got) { return fifo_read(s, d, n, got); }
static int16_t fifo_read16(int s, int16_t *d, int n, int16_t *got)
{
    int k;
    int16_t r = fifo_read(s, d, n, &k);
    *got = (int16_t)k;
    return r;
}
int16_t pac_i9014_ReadFIFO(int16_t s, int16_t *d, int16_t n, int16_t *got) { return fifo_read16(s, d, n, got); }
int16_t pac_i9014_ReadFIFO_InISR(int16_t s, int16_t *d, int16_t n, int16_t *got) { return fifo_read16(s, d, n, got); }
void pac_i9014_CalibrateDataHex(int16_t s, int16_t g, int16_t r, int16_t *h) { if (!BAD(s)) *h = cal(s, 0, g, r); }
void pac_i9014_CalibrateData(int16_t s, int16_t g, int16_t r, float *f) { if (!BAD(s)) *f = (float)(cal(s, 0, g & 7, r) * FS[g & 7] / 32767); }
void pac_i9014_Calibrate_CH_mA_Hex(int16_t s, int16_t ch, int16_t r, int16_t *h) { if (!BAD(s)) *h = cal(s, ch, 4, r); }
void pac_i9014_Calibrate_CH_mA(int16_t s, int16_t ch, int16_t r, float *f) { if (!BAD(s)) *f = (float)(cal(s, ch, 4, r) * FS[4] / 32767); }
int16_t pac_i9014_InstallMagicScanISR(int16_t s, isr_fn f, int16_t level) { return isr_install(s, f, level); }
int16_t pac_i9014_UnInstallMagicScanISR(int16_t s) { return isr_uninstall(s); }
void pac_i9014_ClearInt(int16_t s) { isr_clear(s); }

/* ---------------- pac_i9028 ---------------- */
static struct { int16_t g; double v; } aos[3][8][8]; /* output, power-on, safe */
static int16_t powerOn[8], wdtEn[8], wdtOut[8];
static uint32_t wdtMs[8];
static int32_t wdtOver[8];
static struct timespec wdtFed[8];

static int timedOut(int s)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    if (wdtEn[s] && (t.tv_sec - wdtFed[s].tv_sec) * 1000 + (t.tv_nsec - wdtFed[s].tv_nsec) / 1000000 > wdtMs[s])
        wdtOut[s] = 1;
    return wdtOut[s];
}
static void feed(int s) { clock_gettime(CLOCK_MONOTONIC, &wdtFed[s]); }

static int16_t ao_write(int k, int s, int ch, int16_t g, double v)
{
    if (BAD(s)) return -1;
    if (ch < 0 || ch > 7) return -3;
    if (g < 0 || g > 7) return -4;
    aos[k][s][ch].g = g;
    aos[k][s][ch].v = v;
    return 0;
}
static void ao_read(int k, int s, int ch, int16_t *g, float *f, int16_t *h)
{
    if (BAD(s) || ch < 0 || ch > 7) return;
    if (k == 0 && timedOut(s)) k = 2;
    *g = aos[k][s][ch].g;
    if (f) *f = (float)aos[k][s][ch].v;
    if (h) *h = (int16_t)(aos[k][s][ch].v / FS[*g] * 32767 + (aos[k][s][ch].v < 0 ? -0.5 : 0.5));
}
#define HEXV(h, g) ((h) * FS[(g) & 7] / 32767)

int16_t pac_i9028_GetLibVersion(void) { return VERSION; }
void pac_i9028_GetLibDate(unsigned char *d) { lib_date(d); }
int16_t pac_i9028_GetFirmwareVersion(int32_t s, int16_t *v) { if (BAD(s)) return -1; *v = 0x0104; return 0; }
int16_t pac_i9028_Init(int32_t s) { return BAD(s) ? -1 : 0; }
int16_t pac_i9028_GetModuleLastOutputStatus(int32_t s) { return BAD(s) ? -1 : timedOut(s); }
int16_t pac_i9028_SetPowerOnEnStatus(int32_t s, int16_t st) { if (BAD(s)) return -1; powerOn[s] = st; return 0; }
int16_t pac_i9028_GetPowerOnEnStatus(int32_t s, int16_t *st) { if (BAD(s)) return -1; *st = powerOn[s]; return 0; }
int16_t pac_i9028_WriteAO(int32_t s, int32_t ch, int16_t g, float v) { return ao_write(0, s, ch, g, v); }
void pac_i9028_ReadAO(int32_t s, int32_t ch, int16_t *g, float *v) { ao_read(0, s, ch, g, v, 0); }
int16_t pac_i9028_WritePowerOn_AO(int32_t s, int32_t ch, int16_t g, float v) { return ao_write(1, s, ch, g, v); }
void pac_i9028_ReadPowerOn_AO(int32_t s, int32_t ch, int16_t *g, float *v) { ao_read(1, s, ch, g, v, 0); }
int16_t pac_i9028_WriteSafe_AO(int32_t s, int32_t ch, int16_t g, float v) { return ao_write(2, s, ch, g, v); }
void pac_i9028_ReadSafe_AO(int32_t s, int32_t ch, int16_t *g, float *v) { ao_read(2, s, ch, g, v, 0); }
int16_t pac_i9028_WriteAOHex(int32_t s, int32_t ch, int16_t g, int16_t h) { return ao_write(0, s, ch, g, HEXV(h, g)); }
void pac_i9028_ReadAOHex(int32_t s, int32_t ch, int16_t *g, int16_t *h) { ao_read(0, s, ch, g, 0, h); }
int16_t pac_i9028_WritePowerOnHex_AO(int32_t s, int32_t ch, int16_t g, int16_t h) { return ao_write(1, s, ch, g, HEXV(h, g)); }
void pac_i9028_ReadPowerOnHex_AO(int32_t s, int32_t ch, int16_t *g, int16_t *h) { ao_read(1, s, ch, g, 0, h); }
int16_t pac_i9028_WriteSafeHex_AO(int32_t s, int32_t ch, int16_t g, int16_t h) { return ao_write(2, s, ch, g, HEXV(h, g)); }
void pac_i9028_ReadSafeHex_AO(int32_t s, int32_t ch, int16_t *g, int16_t *h) { ao_read(2, s, ch, g, 0, h); }
static unsigned char fram[8][8][256];
int16_t pac_i9028_FRAM_WriteByte(int32_t s, int32_t b, int32_t a, unsigned char d) { if (BAD(s)) return -1; fram[s][b & 7][a & 255] = d; return 0; }
int16_t pac_i9028_FRAM_ReadByte(int32_t s, int32_t b, int32_t a, unsigned char *d) { if (BAD(s)) return -1; *d = fram[s][b & 7][a & 255]; return 0; }
int16_t pac_i9028_GetModuleWDTStatus(int32_t s) { return BAD(s) ? -1 : timedOut(s); }
int16_t pac_i9028_GetModuleWDTConfig(int32_t s, int16_t *en, uint32_t *ms, int32_t *over)
{
    if (BAD(s)) return -1;
    *en = wdtEn[s]; *ms = wdtMs[s]; *over = wdtOver[s];
    return 0;
}
int16_t pac_i9028_SetModuleWDTConfig(int32_t s, int16_t en, uint32_t ms, int32_t over)
{
    if (BAD(s)) return -1;
    wdtEn[s] = en; wdtMs[s] = ms; wdtOver[s] = over;
    feed(s);
    return 0;
}
void pac_i9028_ResetModuleWDT(int32_t s) { if (!BAD(s)) { wdtOut[s] = 0; feed(s); } }
void pac_i9028_RefreshModuleWDT(int32_t s) { if (!BAD(s)) feed(s); }
void pac_i9028_ReadAO_GainOffset(int32_t s, int32_t ch, int16_t g, uint16_t *gv, int16_t *ov) { if (!BAD(s)) go(0, s, ch, g, gv, ov); }

/* ---------------- pac_i9172 ---------------- */
static uint16_t dos[2][128];  /* [0] DO, [1] DIO_ DO; by slot * 16 + port * 4 + group (port, group 0-3) */
static double aoFrac[128][8]; /* AO written to a channel as the fraction of its range; 0 = none */
static int nextCh[128];
#define GRP(s, p, g) ((s) * 16 + ((p) & 3) * 4 + ((g) & 3))
#define FSC(bits) ((bits) ? 32767 : 2047)

static int16_t hex9172(int grp, int ch, int16_t bits)
{
    return aoFrac[grp][ch] != 0 ? (int16_t)(aoFrac[grp][ch] * FSC(bits) + 0.5) : hexOf(grp / 16, ch, FSC(bits));
}
static void bit(uint16_t *w, int ch, int on) { *w = on ? *w | 1 << ch : *w & ~(1 << ch); }

int16_t pac_i9172_GetLibVersion(void) { return VERSION; }
void pac_i9172_GetLibDate(unsigned char *d) { lib_date(d); }
int16_t pac_i9172_Init(int32_t s) { return BAD(s) ? -1 : 0; }
void pac_i9172_WriteDOGroup(int32_t s, int32_t p, int32_t g, uint16_t d) { if (!BAD(s)) dos[0][GRP(s, p, g)] = d; }
void pac_i9172_WriteDOBit(int32_t s, int32_t p, int32_t g, int32_t ch, int32_t on) { if (!BAD(s)) bit(&dos[0][GRP(s, p, g)], ch & 15, on); }
uint16_t pac_i9172_ReadDIGroup(int32_t s, int32_t p, int32_t g) { return BAD(s) ? 0 : dos[0][GRP(s, p, g)]; }
uint16_t pac_i9172_ReadDIBit(int32_t s, int32_t p, int32_t g, int32_t ch) { return BAD(s) ? 0 : dos[0][GRP(s, p, g)] >> (ch & 15) & 1; }
int16_t pac_i9172_ReadInputGroupStatus(int32_t s, int32_t p, int32_t g) { return BAD(s) ? -1 : (int16_t)dos[0][GRP(s, p, g)]; }
void pac_i9172_DIO_WriteDOGroup(int32_t s, int32_t p, int32_t g, uint16_t d) { if (!BAD(s)) dos[1][GRP(s, p, g)] = d; }
void pac_i9172_DIO_WriteDOBit(int32_t s, int32_t p, int32_t g, int32_t ch, int32_t on) { if (!BAD(s)) bit(&dos[1][GRP(s, p, g)], ch & 15, on); }
uint16_t pac_i9172_DIO_ReadDIGroup(int32_t s, int32_t p, int32_t g) { return BAD(s) ? 0 : dos[1][GRP(s, p, g)]; }
uint16_t pac_i9172_DIO_ReadDIBit(int32_t s, int32_t p, int32_t g, int32_t ch) { return BAD(s) ? 0 : dos[1][GRP(s, p, g)] >> (ch & 15) & 1; }
/* each call reads the next channel in turn */
int16_t pac_i9172_ReadAIHex(int32_t s, int32_t p, int32_t g, int16_t bits, int16_t *ch, int16_t *h)
{
    if (BAD(s)) return -1;
    *ch = (int16_t)nextCh[GRP(s, p, g)];
    nextCh[GRP(s, p, g)] = (*ch + 1) % 8;
    *h = hex9172(GRP(s, p, g), *ch, bits);
    return 0;
}
static int16_t ai9172(int s, int p, int g, int16_t bits, int16_t t, int16_t ch, float *f)
{
    if (BAD(s)) return -1;
    if (ch < 0 || ch > 7) return -3;
    if (t < 0 || t > 7) return -4;
    *f = (float)(hex9172(GRP(s, p, g), ch, bits) * FS[t] / FSC(bits));
    return 0;
}
void pac_i9172_AIHexToFloat(int16_t h, int16_t t, int16_t bits, float *f) { *f = (float)(h * FS[t & 7] / FSC(bits)); }
int16_t pac_i9172_ReadAI_Ch(int32_t s, int32_t p, int32_t g, int16_t bits, int16_t t, int16_t ch, float *f) { return ai9172(s, p, g, bits, t, ch, f); }
int16_t pac_i9172_ReadAI_All(int32_t s, int32_t p, int32_t g, int16_t bits, int16_t se, int16_t *t, float *f)
{
    int16_t r = 0;
    for (int ch = 0; ch < (se ? 8 : 4) && r == 0; ch++)
        r = ai9172(s, p, g, bits, t[ch], ch, &f[ch]);
    return r;
}
int16_t pac_i9172_WriteAOHex(int32_t s, int32_t p, int32_t g, int16_t bits, int16_t ch, int16_t h, int16_t delay)
{
    if (BAD(s)) return -1;
    if (ch < 0 || ch > 7) return -3;
    aoFrac[GRP(s, p, g)][ch] = (double)h / FSC(bits);
    return 0;
}
int16_t pac_i9172_WriteAOFloat(int32_t s, int32_t p, int32_t g, int16_t bits, int16_t ch, int16_t t, float v, int16_t delay)
{
    if (BAD(s)) return -1;
    if (ch < 0 || ch > 7) return -3;
    if (t < 0 || t > 7) return -4;
    aoFrac[GRP(s, p, g)][ch] = v / FS[t];
    return 0;
}

/* ---------------- pac_i8012W ---------------- */
static int16_t dates[2][8][3]; /* user, default: year, month, day */

int16_t pac_i8012W_Init(int16_t s) { return BAD(s) ? -1 : 0; }
int16_t pac_i8012W_GetLibVersion(void) { return VERSION; }
void pac_i8012W_GetLibDate(unsigned char *d) { lib_date(d); }
int16_t pac_i8012W_GetFirmwareVersion(int16_t s) { return BAD(s) ? -1 : 0x0105; }
int16_t pac_i8012W_Read_AI(int16_t s, int16_t n, int16_t g, float *v)
{
    int16_t r = 0;
    for (int ch = 0; ch < n && r == 0; ch++)
        r = ai(s, ch, g, &v[ch], 0);
    return r;
}
int16_t pac_i8012W_Read_AIHex(int16_t s, int16_t n, int16_t g, int16_t *v)
{
    int16_t r = 0;
    for (int ch = 0; ch < n && r == 0; ch++)
        r = ai(s, ch, g, 0, &v[ch]);
    return r;
}
int16_t pac_i8012W_ConfigMagicScan(int16_t s, int16_t g, int16_t n, int16_t type, uint32_t rate, uint32_t *real)
{
    *real = rate;
    return scan_config(s, n, 0, 0, g);
}
int16_t pac_i8012W_StartMagicScan(int16_t s) { return scan_start(s); }
int16_t pac_i8012W_StopMagicScan(int16_t s) { return BAD(s) ? -1 : 0; }
int16_t pac_i8012W_Read_FIFO_Block(int16_t s, int16_t *d, uint32_t n, int32_t *got) { return fifo_read(s, d, (int)n, got); }
int16_t pac_i8012W_Read_FIFO_NonBlock(int16_t s, int16_t *d, uint32_t n, int32_t *got) { return fifo_read(s, d, (int)n, got); }
int16_t pac_i8012W_ReadFIFO_ISR(int16_t s, int16_t *d, int32_t *got) { return fifo_read(s, d, BAD(s) ? 0 : trig[s], got); }
int16_t pac_i8012W_InstallMagicScanISR(int16_t s, isr_fn f, int16_t level) { return isr_install(s, f, level); }
int16_t pac_i8012W_UnInstallMagicScanISR(int16_t s) { return isr_uninstall(s); }
int16_t pac_i8012W_ClearINT(int16_t s) { return isr_clear(s); }
int16_t pac_i8012W_ConfigTrigOut(int16_t s, uint32_t rate, uint32_t *real) { if (BAD(s)) return -1; *real = rate; return 0; }
int16_t pac_i8012W_Enable_TrigOut(int16_t s) { return BAD(s) ? -1 : 0; }
int16_t pac_i8012W_Disable_TrigOut(int16_t s) { return BAD(s) ? -1 : 0; }
int16_t pac_i8012W_ReadGainOffset(int16_t s, int16_t ch, int16_t g, uint16_t *gv, int16_t *ov) { if (BAD(s)) return -1; go(0, s, ch, g, gv, ov); return 0; }
int16_t pac_i8012W_Calibration(int16_t s, int16_t n, int16_t g, uint16_t *r, int16_t *v)
{
    if (BAD(s)) return -1;
    for (int ch = 0; ch < n; ch++)
        v[ch] = cal(s, ch, g, (int16_t)r[ch]);
    return 0;
}
int16_t i8012W_Read_ADRaw(int16_t s, int16_t n, int16_t g, uint16_t *v)
{
    if (BAD(s)) return -1;
    for (int ch = 0; ch < n; ch++)
        v[ch] = (uint16_t)raw(s, ch, ch, g);
    return 0;
}
static int16_t set_go(int tab, int s, int ch, int g, uint16_t gv, int16_t ov)
{
    if (BAD(s)) return -1;
    gos[tab][s][ch & 15][g & 7].g = gv;
    gos[tab][s][ch & 15][g & 7].o = ov;
    gos[tab][s][ch & 15][g & 7].set = 1;
    return 0;
}
int16_t i8012W_SetGainOffset(int16_t s, int16_t ch, int16_t g, uint16_t gv, int16_t ov) { return set_go(0, s, ch, g, gv, ov); }
int16_t i8012W_SetDefaultGainOffset(int16_t s, int16_t ch, int16_t g, uint16_t gv, int16_t ov) { return set_go(1, s, ch, g, gv, ov); }
int16_t i8012W_ReadDefaultGainOffset(int16_t s, int16_t ch, int16_t g, uint16_t *gv, int16_t *ov) { if (BAD(s)) return -1; go(1, s, ch, g, gv, ov); return 0; }
static int16_t set_date(int k, int s, int16_t y, int16_t m, int16_t d) { if (BAD(s)) return -1; dates[k][s][0] = y; dates[k][s][1] = m; dates[k][s][2] = d; return 0; }
static int16_t get_date(int k, int s, int16_t *y, int16_t *m, int16_t *d) { if (BAD(s)) return -1; *y = dates[k][s][0]; *m = dates[k][s][1]; *d = dates[k][s][2]; return 0; }
int16_t i8012W_SetUserDate(int16_t s, int16_t y, int16_t m, int16_t d) { return set_date(0, s, y, m, d); }
int16_t i8012W_ReadUserDate(int16_t s, int16_t *y, int16_t *m, int16_t *d) { return get_date(0, s, y, m, d); }
int16_t i8012W_SetDefaultDate(int16_t s, int16_t y, int16_t m, int16_t d) { return set_date(1, s, y, m, d); }
int16_t i8012W_ReadDefaultDate(int16_t s, int16_t *y, int16_t *m, int16_t *d) { return get_date(1, s, y, m, d); }
