// Stand-in for the colouring service's backend (not the real service): the REST endpoints that
// the app posts to, the theme's package files and the Socket.IO rooms, on 127.0.0.1 only.
// Answers come from a data file (COLORING_DATA, default data.json); COLORING_PORT sets the port.
const http = require('http');
const fs = require('fs');
const path = require('path');
const { Server } = require('socket.io');

const port = Number(process.env.COLORING_PORT || 3000);
const data = JSON.parse(fs.readFileSync(process.env.COLORING_DATA || path.join(__dirname, 'data.json'), 'utf8'));
const filesDir = path.join(__dirname, 'files');

function send(res, status, body) {
  res.writeHead(status, { 'Content-Type': 'application/json' });
  res.end(JSON.stringify(body));
}

function deviceBy(key, value) {
  return Object.values(data.devices).find((d) => d[key] === value);
}

function publicDevice(d) {
  const { enabled, ...device } = d;
  return device;
}

// A package's fileUrl points at this server, and its size is the served file's where there is one.
function withFiles(theme, host) {
  return {
    ...theme,
    versions: theme.versions.map((v) => ({
      ...v,
      packages: v.packages.map((p) => {
        const file = path.join(filesDir, path.basename(p.fileName));
        return {
          ...p,
          fileUrl: `http://${host}/files/${encodeURIComponent(p.fileName)}`,
          fileSize: fs.existsSync(file) ? fs.statSync(file).size : p.fileSize,
        };
      }),
    })),
  };
}

function themeById(id, host) {
  const theme = data.themes.find((t) => t.themeId === Number(id));
  return theme ? withFiles(theme, host) : null;
}

const routes = {
  '/api/auth/logindevice': (form) => {
    const device = data.devices[form.get('code')];
    if (!device) return [400, { statuscode: 400, message: 'Invalid device code', data: { device: null } }];
    if (!device.enabled) return [400, { statuscode: 400, message: 'Device is disabled', data: { device: publicDevice(device) } }];
    return [200, { statuscode: 200, message: 'Success', data: { device: publicDevice(device) } }];
  },
  '/api/auth/checktoken': (form) => {
    const device = deviceBy('token', form.get('token'));
    if (!device) return [401, { statuscode: 401, message: 'Unauthorized', data: null }];
    if (!device.enabled) return [400, { statuscode: 400, message: 'Device is disabled', data: publicDevice(device) }];
    return [200, { statuscode: 200, message: 'Success', data: publicDevice(device) }];
  },
  '/api/auth/logoutdeviceapp': (form) => {
    console.log(`logoutdeviceapp ${form.get('deviceId')}`);
    return [200, { statuscode: 200, message: 'Success', data: null }];
  },
  '/api/account/getcontentbyaccountapp': (form, host) => [200, {
    statuscode: 200,
    message: 'Success',
    data: {
      ...data.account,
      themes: data.themes.filter((t) => t.isOwned).map((t) => withFiles(t, host)),
      dlcs: data.account.dlcs,
    },
  }],
  '/api/theme/appgetcurrenttheme': (form, host) => [200, { statuscode: 200, message: 'Success', data: themeById(data.currentThemeId, host) }],
  '/api/theme/appsetcurrenttheme': (form) => {
    data.currentThemeId = Number(form.get('themeId'));
    console.log(`appsetcurrenttheme ${data.currentThemeId}`);
    return [200, { statuscode: 200, message: 'Success', data: null }];
  },
  '/api/theme/getthemebycurrentacc': (form, host) => table(form, data.themes.filter((t) => t.isOwned), host),
  '/api/theme/getallthemes': (form, host) => table(form, data.themes, host),
};

// The paged list shape that getthemebycurrentacc and getallthemes answer with.
function table(form, themes, host) {
  const start = Number(form.get('start') || 0);
  const length = Number(form.get('length') || themes.length);
  return [200, {
    draw: Number(form.get('draw') || 1),
    recordsTotal: themes.length,
    recordsFiltered: themes.length,
    data: themes.slice(start, start + length).map((t) => withFiles(t, host)),
  }];
}

const server = http.createServer((req, res) => {
  let body = '';
  req.on('data', (chunk) => { body += chunk; });
  req.on('end', () => {
    const url = new URL(req.url, `http://${req.headers.host}`);
    if (req.method === 'GET' && url.pathname.startsWith('/files/')) {
      const file = path.join(filesDir, path.basename(decodeURIComponent(url.pathname.slice(7))));
      if (!fs.existsSync(file)) return send(res, 404, { statuscode: 404, message: 'Not found' });
      res.writeHead(200, { 'Content-Type': 'application/octet-stream' });
      return res.end(fs.readFileSync(file));
    }
    if (req.method === 'POST' && url.pathname === '/admin/emit') {
      const { room, event, payload } = JSON.parse(body || '{}');
      io.to(String(room)).emit(event, payload);
      console.log(`emit ${event} to ${room}`);
      return send(res, 200, { statuscode: 200, message: 'Sent' });
    }
    const route = routes[url.pathname.toLowerCase()];
    if (req.method !== 'POST' || !route) return send(res, 404, { statuscode: 404, message: 'Not found' });
    const form = new URLSearchParams(body);
    if (url.pathname !== '/api/auth/logindevice') {
      const token = (req.headers.authorization || '').replace(/^Bearer /, '');
      if (!deviceBy('token', token)) return send(res, 401, { statuscode: 401, message: 'Unauthorized', data: null });
    }
    const [status, answer] = route(form, req.headers.host);
    send(res, status, answer);
  });
});

const io = new Server(server);
io.on('connection', (socket) => {
  socket.on('JoinRoom', (payload) => {
    const { DeviceId, Name } = JSON.parse(payload);
    socket.join(String(DeviceId));
    console.log(`JoinRoom ${DeviceId} ${Name}`);
  });
  socket.on('LeaveRoom', (payload) => {
    const { DeviceId, Name } = JSON.parse(payload);
    socket.leave(String(DeviceId));
    console.log(`LeaveRoom ${DeviceId} ${Name}`);
  });
  socket.on('ResponseReceiveTexture', (payload) => console.log(`ResponseReceiveTexture ${payload}`));
});

server.listen(port, '127.0.0.1', () => console.log(`backend stand-in on http://127.0.0.1:${port}`));
